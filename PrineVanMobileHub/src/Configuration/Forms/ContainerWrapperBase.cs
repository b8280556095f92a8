/*
 * A base for typed views over an existing IContainer. It holds the wrapped container and
 * implements every IContainer member explicitly by forwarding to it, so subclasses such as Action
 * only add their own typed members. Name is exposed through the interface as read-only, and the
 * wrapper offers no setter for it.
 */
using System;
using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    /// <summary>
    /// Provides a base for a wrapper for a given container.    
    /// </summary>
    public abstract class ContainerWrapperBase : IContainer
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; subclasses read it to reach
        /// container-specific data such as settings.
        /// </summary>
        protected IContainer Container 
        {
            get;
            private set;
        }

        protected ContainerWrapperBase(IContainer toWrap)
        {
            if (toWrap == null)
	        {
		        throw new ArgumentNullException("toWrap");
	        }

            this.Container = toWrap;
        }

        #region IContainer Members

        string IContainer.Name
        {
            get { return Container.Name; }
        }

        ContainerType IContainer.ContainerType
        {
            get { return Container.ContainerType; }
        }

        IEnumerable<IPermission> IContainer.ReadPermissions
        {
            get { return Container.ReadPermissions; }
        }

        IConfigurationExpression<bool> IContainer.Visible
        {
            get { return Container.Visible; }
        }

        IEnumerable<IPermission> IContainer.UpdatePermissions
        {
            get { return Container.UpdatePermissions; }
        }

        IConfigurationExpression<bool> IContainer.Editable
        {
            get { return Container.Editable; }
        }        

        IConfigurationExpression<string> IContainer.Title
        {
            get { return Container.Title; }
        }

        IConfigurationExpression<string> IContainer.Description
        {
            get { return Container.Description; }
        }

        IConfigurationExpression<string> IContainer.HelpText
        {
            get { return Container.HelpText; }
        }                

        IEnumerable<IContainer> IContainer.Containers
        {
            get { return Container.Containers; }
        }

        TSettings IContainer.GetSettings<TSettings>()
        {
            // Passes the type request straight through, so the wrapped container's own casting
            // rules decide whether default is returned.
            return Container.GetSettings<TSettings>();
        }

        #endregion
    }
}
