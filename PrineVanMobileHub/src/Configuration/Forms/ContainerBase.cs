/*
 * An abstract base that implements IContainer by combining plain settable properties for name,
 * visibility, permissions and text with three protected abstract hooks. Subclasses fill in those
 * hooks for the type, the children and the settings. The explicit ContainerType, Containers and
 * GetSettings members call the hooks on every access.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    /// <summary>
    /// Base container class.
    /// </summary>
    public abstract class ContainerBase : IContainer
    {                                                
        #region Abstract members

        protected abstract ContainerType GetContainerType();

        protected abstract IEnumerable<IContainer> GetContainers();

        protected abstract IContainerSettings GetSettings();

        #endregion

        #region IContainer Members

        ContainerType IContainer.ContainerType
        {
            get { return GetContainerType(); }
        }

        /// <summary>
        /// Infrastructure use only - the name of the form container.
        /// </summary>
        public string Name { get; set; }

        public IConfigurationExpression<bool> Visible { get; set; }

        public IEnumerable<IPermission> ReadPermissions { get; set; }

        public IConfigurationExpression<bool> Editable { get; set; }

        public IEnumerable<IPermission> UpdatePermissions { get; set; }

        public IConfigurationExpression<string> Title { get; set; }

        public IConfigurationExpression<string> Description { get; set; }

        public IConfigurationExpression<string> HelpText { get; set; }

        IEnumerable<IContainer> IContainer.Containers { get { return GetContainers(); } }

        TSettings IContainer.GetSettings<TSettings>()
        {
            IContainerSettings settings = GetSettings();

            // The is test fails for null as well as for a settings object of another type, so both
            // cases yield default(TSettings), which is null for reference types. For example, an
            // ActionSettings requested as IFormActionSettings is returned, while a request for an
            // unrelated interface gives null.
            if (!(settings is TSettings))
            {
                return default(TSettings);
            }

            return (TSettings)settings;
        }

        #endregion
    }
}
