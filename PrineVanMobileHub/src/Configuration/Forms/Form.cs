/*
 * A typed view over a Form container: construction fails for any other container type, while null
 * passes the check, and Settings fetches IFormSettings from the wrapped container each time.
 */
using System;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    public class Form : ContainerWrapperBase, IForm
    {
        public Form(IContainer toWrap) 
            : base(toWrap)
        {
            if (toWrap != null && toWrap.ContainerType != ContainerType.Form)
            {
                throw new ArgumentException("Container must be of ContainerType.Form");
            }
        }

        public IFormSettings Settings
        {
            get { return Container.GetSettings<IFormSettings>(); }
        }
    }
}
