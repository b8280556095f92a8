/*
 * Supplies the signed-in user's identifier as an application variable value, read from the
 * application context when that context carries identity information. The binding argument is not
 * consulted, so every binding yields the same identifier.
 */
using System;
using PrineVan.Mobile.Core.Configuration.Variables;

namespace PrineVan.Mobile.Hub.Configuration.Variables
{
    public class CurrentUserApplicationVariableProvider : IApplicationVariableProvider
    {
        private Core.IApplication application;
        
        public CurrentUserApplicationVariableProvider(Core.IApplication application)
        {
            this.application = application;
        }

        /// <summary>
        /// Returns default(TValue) when the application, its context, the identity context or the
        /// user identifier is missing. Guid, Guid? and object receive the boxed Guid, and string
        /// receives its text form. Other types go through Convert.ChangeType, which throws
        /// InvalidCastException for a Guid source and a target such as int.
        /// </summary>
        public TValue GetValue<TValue>(string binding)
        {
            TValue val = default(TValue);

            if (application != null && application.Context != null)
            {
                var identityContext = application.Context as Context.IIdentityContext;
                if (identityContext != null)
                {
                    if (identityContext.UserIdentifier.HasValue)
                    {
                        var userIdentifier = identityContext.UserIdentifier.Value;
                        var type = typeof(TValue);

                        if (type.Equals(typeof(Guid)) || type.Equals(typeof(Guid?)))
                            return (TValue)(object)userIdentifier;
                        else if (type.Equals(typeof(string)))
                            return (TValue)(object)userIdentifier.ToString();
                        else if (type.Equals(typeof(object)))
                            return (TValue)(object)userIdentifier;
                        else
                            return (TValue)Convert.ChangeType(userIdentifier, type);
                    }
                }
            }

            return val;
        }
    }
}
