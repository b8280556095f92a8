/*
 * Provides a property provider that never has a value, shared as one lazily created instance. Its
 * members are implemented explicitly, so they are reachable only through an IPropertyProvider
 * reference such as Instance.
 */
using System;

namespace PrineVan.Mobile.Core.Setting
{
    public class EmptyPropertyProvider : IPropertyProvider
    {
        private static IPropertyProvider instance;

        #region Constructor

        private EmptyPropertyProvider()
        {
        }
        #endregion


        #region IPropertyProvider Members

        /// <summary>
        /// Every lookup returns false and sets the out value to its type's default, or
        /// DateTime.MinValue for dates. As a result, the GetTextValue-style extension methods
        /// always return the caller's default.
        /// </summary>
        bool IPropertyProvider.TryGetTextValue(string property, out string value)
        {
            value = null;
            return false;
        }

        bool IPropertyProvider.TryGetBooleanValue(string property, out bool value)
        {
            value = false;
            return false;
        }

        bool IPropertyProvider.TryGetIntegerValue(string property, out int value)
        {
            value = 0;
            return false;
        }

        bool IPropertyProvider.TryGetDoubleValue(string property, out double value)
        {
            value = 0;
            return false;
        }

        bool IPropertyProvider.TryGetDateValue(string property, out DateTime value)
        {
            value = DateTime.MinValue;
            return false;
        }

        #endregion

        #region Singleton

        public static IPropertyProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EmptyPropertyProvider();
                }

                return instance;
            }
        }
        #endregion
    }
}
