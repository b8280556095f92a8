/*
 * A concrete form container that holds a fixed container type, an optional settings object and an
 * optional list of child containers, which ContainerBase exposes through IContainer. Instances are
 * built only through the static Create overloads, and every overload passes null for the parts it
 * omits to the private constructor. AddContainer can append children after construction.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    /// <summary>
    /// Base container implementation.
    /// Represents any container, optionally with child containers.
    /// </summary>
    public sealed class Container : ContainerBase
    {
        private ContainerType type;
        private IContainerSettings settings;
        /// <summary>
        /// Stays null until children are supplied or added, and GetContainers hides this by
        /// returning an empty sequence instead.
        /// </summary>
        private List<IContainer> containers;

        /// <remarks>
        /// Use one of the Create overloads to create.
        /// </remarks>
        private Container(ContainerType containerType, IContainerSettings containerSettings, IEnumerable<IContainer> childContainers)
        {
            this.type = containerType;
            this.settings = containerSettings;

            if (childContainers != null)
            {
                // The incoming sequence is copied, so later AddContainer calls change this list
                // and not the caller's collection.
                this.containers = new List<IContainer>(childContainers);
            }
        }

        protected override ContainerType GetContainerType()
        {
            return type;
        }

        protected override IEnumerable<IContainer> GetContainers()
        {
            return containers ?? Enumerable.Empty<IContainer>();
        }

        public void AddContainer(IContainer container)
        {
            // Null arguments are ignored, and the list is created only on the first non-null add.
            if (container != null)
            {
                if (containers == null)
                {
                    containers = new List<IContainer>();
                }

                containers.Add(container);
            }
        }

        protected override IContainerSettings GetSettings()
        {
            return settings;
        }

        /// <summary>
        /// This is the full overload; the shorter ones pass null for the settings, the children or
        /// both.
        /// </summary>
        public static Container Create(ContainerType containerType, IContainerSettings containerSettings, IEnumerable<IContainer> childContainers)
        {
            return new Container(containerType, containerSettings, childContainers);
        }

        public static Container Create(ContainerType containerType, IEnumerable<IContainer> childContainers)
        {
            return new Container(containerType, null, childContainers);
        }

        public static Container Create(ContainerType containerType, IContainerSettings containerSettings)
        {
            return new Container(containerType, containerSettings, null);
        }

        public static Container Create(ContainerType containerType)
        {
            return new Container(containerType, null, null);
        }        
    }
}
