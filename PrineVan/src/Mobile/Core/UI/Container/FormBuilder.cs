/*
 * Turns a configuration container tree, starting from a form, into a matching tree of container
 * controls by walking it depth first. BuildContainer chooses a method on the injected
 * IContainerBuilder from the container's ContainerType, then builds each child recursively and
 * attaches it to the new control. Around each built node the responder tracker is called twice:
 * TrackContainer before the children are built, and ContainerTracked after
 * OnAddingChildrenComplete. ContainerBuilt fires last, so children raise it before their parent
 * does.
 */
using System;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.UI.Container.Tracker;

namespace PrineVan.Mobile.Core.UI.Container
{
    public class FormBuilder
    {
        /// <summary>
        /// Raised once for each non-null control, after its whole subtree is built; the sender is
        /// the built control and the args are empty.
        /// </summary>
        public event EventHandler ContainerBuilt;

        protected IContainerBuilder ContainerBuilder { get; private set; }
        private IContainerTracker<IContainerControl> responderTracker;

        public FormBuilder(IContainerBuilder containerBuilder, IContainerTracker<IContainerControl> responderTracker = null)
        {
            if (containerBuilder == null)
            {
                throw new ArgumentNullException("containerBuilder");
            }

            // A null tracker argument is replaced by a DefaultResponderContainerTracker, so the
            // field holds a tracker once the constructor finishes.
            this.responderTracker = responderTracker != null ? responderTracker : new DefaultResponderContainerTracker();
            ContainerBuilder = containerBuilder;
        }

        /// <summary>
        /// A form is itself a container, so this is the same recursive build and returns the
        /// control for the root.
        /// </summary>
        public IContainerControl Build(IForm form)
        {
            return BuildContainer(form);
        }

        public IContainerControl BuildContainer(IContainer container)
        {
            if (container == null)
            {
                // A null container gives a null control, and the parent's loop skips null
                // controls, so null entries in Containers are dropped.
                return null;
            }

            IContainerControl containerControl = null;
            switch (container.ContainerType)
            {
                case ContainerType.Component:
                    {
                        containerControl = ContainerBuilder.BuildComponent(container);
                        break;
                    }
                case ContainerType.DataPoint:
                    {
                        containerControl = ContainerBuilder.BuildDataPoint(container);
                        break;
                    }
                case ContainerType.Summary:
                    {
                        containerControl = ContainerBuilder.BuildSummary(container);
                        break;
                    }
                case ContainerType.Field:
                    {
                        // If the container does not implement the matching interface, the control
                        // stays null and this whole subtree is skipped: nothing is tracked, no
                        // children are built and no event is raised.
                        if (container is IFormField)
                        {
                            IFormField field = container as IFormField;
                            containerControl = ContainerBuilder.BuildField(field);
                        }
                        break;
                    }
                case ContainerType.Form:
                    {
                        if (container is IForm)
                        {
                            containerControl = ContainerBuilder.BuildForm(container as IForm);
                        }
                        break;
                    }
                case ContainerType.UserInterface:
                    {
                        containerControl = ContainerBuilder.BuildUserInterface(container);
                        break;
                    }
                case ContainerType.Relationship:
                    {
                        if (container is IFormRelationship)
                        {
                            containerControl = ContainerBuilder.BuildRelationship(container as IFormRelationship);
                        }
                        break;
                    }
                case ContainerType.FormAction:
                    {
                        containerControl = ContainerBuilder.BuildFormAction(container as IFormAction);
                        break;
                    }
                default:
                    // Any ContainerType not handled above goes to BuildOther.
                    containerControl = ContainerBuilder.BuildOther(container);
                    break;
            }

            // When the builder returns null, the node and all its descendants are left out of the
            // tree.
            if (containerControl != null)
            {
                if (responderTracker != null)
                {
                    // Called before the children are built, so tracking calls nest: a parent's
                    // TrackContainer comes before its descendants' calls and its ContainerTracked
                    // comes after them.
                    responderTracker.TrackContainer(containerControl);
                }

                // Controls that implement IBuildMyChildContainers build their own children, so
                // recursion is skipped for them, but OnAddingChildrenComplete and the event still
                // run.
                if (container.Containers != null && !(containerControl is Controller.IBuildMyChildContainers))
                {
                    foreach (IContainer childContainer in container.Containers)
                    {
                        IContainerControl childControl = BuildContainer(childContainer);
                        if (childControl != null)
                        {
                            containerControl.AddChildControl(childControl);
                        }
                    }
                }

                // Called even when no children were added, and it is given the configuration
                // container.
                containerControl.OnAddingChildrenComplete(container);

                if (responderTracker != null)
                {
                    responderTracker.ContainerTracked(containerControl);
                }

                // The handler is copied to a local, so an unsubscribe between the null check and
                // the call cannot lead to invoking null.
                var handler = ContainerBuilt;
                if (handler != null)
                {
                    handler(containerControl, EventArgs.Empty);
                }
            }

            return containerControl;
        }
    }
}
