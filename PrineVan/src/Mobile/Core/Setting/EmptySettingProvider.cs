/*
 * Provides a setting provider that stores nothing, shared as one lazily created instance. Its
 * members are explicit interface implementations, so they are reached only through an
 * ISettingProvider reference.
 */
using System;

namespace PrineVan.Mobile.Core.Setting
{
    public class EmptySettingProvider : ISettingProvider
    {
        private static ISettingProvider instance;

        #region Constructor

        private EmptySettingProvider()
        {
        }
        #endregion


        #region ISettingProvider Members

        /// <summary>
        /// Every read reports a miss, with a default out value of null, false, 0 or
        /// DateTime.MinValue. So GetBooleanValue(setting, true) on this provider returns true.
        /// </summary>
        bool ISettingProvider.TryGetTextValue(string setting, out string value)
        {
            value = null;
            return false;
        }

        bool ISettingProvider.TryGetBooleanValue(string setting, out bool value)
        {
            value = false;
            return false;
        }

        bool ISettingProvider.TryGetIntegerValue(string setting, out int value)
        {
            value = 0;
            return false;
        }

        bool ISettingProvider.TryGetDoubleValue(string setting, out double value)
        {
            value = 0;
            return false;
        }

        bool ISettingProvider.TryGetDateValue(string setting, out DateTime value)
        {
            value = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Writes are discarded, so a value set here cannot be read back: after SetIntegerValue,
        /// TryGetIntegerValue still returns false.
        /// </summary>
        void ISettingProvider.SetTextValue(string setting, string value)
        {
        }

        void ISettingProvider.SetBooleanValue(string setting, bool value)
        {
        }

        void ISettingProvider.SetIntegerValue(string setting, int value)
        {
        }

        void ISettingProvider.SetDoubleValue(string setting, double value)
        {
        }

        void ISettingProvider.SetDateValue(string setting, DateTime value)
        {
        }

        #endregion

        #region Singleton

        public static ISettingProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EmptySettingProvider();
                }

                return instance;
            }
        }
        #endregion
    }
}
