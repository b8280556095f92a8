using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Container
{
    /// <summary>
    /// A node in the control tree. Parent and ChildContainerControls link the nodes.
    /// </summary>
    public interface IContainerControl
    {
        IContainer ContainerConfig { get; }

        string ContainerName { get; }

        IContainerControl Parent { get; set; }

        bool Visible { get; }

        bool Editable { get; }

        IEnumerable<IContainerControl> ChildContainerControls { get; }

        /// <summary>
        /// Applies configuration from the context to this control.
        /// </summary>
        void ApplyConfiguration(IConfigurationContext configContext);

        /// <summary>
        /// Children are added one at a time, and OnAddingChildrenComplete is called afterwards.
        /// </summary>
        void AddChildControl(IContainerControl child);

        /// <summary>
        ///     Do not use this directly; use <see cref="IFormContainerControl.DisplayChildContainer" /> from
        ///     a form to show its children
        /// </summary>
        void OnAddingChildrenComplete(IContainer config);

        /// <summary>
        /// Variables this control depends on. IValueConsumerMapper.Register takes these.
        /// </summary>
        IEnumerable<IConfigurationVariable> GetDependentFields();
    }
}
