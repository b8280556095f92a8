/*
 * Abstract base for forms built in code. It reports the Form container type and feeds its own
 * child list and FormSettings to ContainerBase, and IForm.Settings returns that same FormSettings
 * object.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms.Default
{
    abstract class DefaultFormBase : ContainerBase, IForm
    {
        /// <summary>
        /// Subclasses add children to this list; the private setter keeps it the one list that
        /// GetContainers returns.
        /// </summary>
        protected List<IContainer> Containers { get; private set; }
        protected FormSettings Settings { get; private set; }

        public DefaultFormBase()
        {
            Containers = new List<IContainer>();
            Settings = new FormSettings();
        }

        #region ContainerBase

        protected override ContainerType GetContainerType()
        {
            return ContainerType.Form;
        }

        protected override IEnumerable<IContainer> GetContainers()
        {
            return Containers;
        }

        protected override IContainerSettings GetSettings()
        {
            return Settings;
        }

        #endregion

        IFormSettings IForm.Settings { get { return Settings; } }
    }
}
