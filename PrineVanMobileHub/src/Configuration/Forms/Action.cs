using System;
using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    /// <summary>
    /// Action settings - provides action details data.
    /// </summary>
    public class ActionSettings : ContainerSettingsBase, IFormActionSettings
    {
        /// <summary>
        /// Gets or sets the groupings category identifier.
        /// </summary>
        public string Category
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets an action type, which is used to identify how the particular action executes
        /// e.g., hardcoded, data-based, external
        /// </summary>
        public string ActionType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a generic argument which is used to pass information to/from action.        
        /// Might be a query name, uri... whatever.       
        /// </summary>
        public string Argument
        {
            get;
            set;
        }        

        /// <summary>
        /// Gets an system action type parsed from what is provided for the settings.
        /// Will default to FormActionType.None in case the explicit action is not set.
        /// </summary>
        public FormActionType FormActionType
        {
            get
            {                
                FormActionType act;

                // Enum.TryParse is case-sensitive and also accepts numeric strings, so "3" parses
                // even when no named value has that number.
                if (Enum.TryParse<FormActionType>(ActionType, out act))
                {
                    return act;
                }

                // A null, empty or unrecognised ActionType all fall back to None rather than
                // throwing.
                return FormActionType.None;
            }
        }

        /// <summary>
        /// Creates settings with no expression dictionary, so every setting lookup reports not
        /// found.
        /// </summary>
        public ActionSettings() : base(null)
        {
        }

        public ActionSettings(IDictionary<string, IConfigurationExpression<string>> settings) : base(settings)
        {
        }
    }

    /// <summary>
    /// A generic action container wrapper.
    /// </summary>
    public class Action : ContainerWrapperBase, IFormAction
    {
        /// <summary>
        /// Wraps only Action containers; any other container type is rejected with
        /// ArgumentException.
        /// </summary>
        public Action(IContainer toWrap) : base(toWrap)
        {
            // The base constructor has already thrown ArgumentNullException for a null container,
            // so this check always passes when reached.
            if (toWrap != null)
            {
                if (toWrap.ContainerType != ContainerType.Action)
                {
                    throw new ArgumentException("Container must be of ContainerType.Action");
                }
            }
        }

        IFormActionSettings IFormAction.Settings
        {
            get
            {
                // Returns the default value when the wrapped container's settings do not implement
                // IFormActionSettings.
                return Container.GetSettings<IFormActionSettings>();
            }
        }
    }
}
