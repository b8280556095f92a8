/*
 * A typed view over a FormField container: the constructor rejects any other container type,
 * though a null container passes the check, and Settings reads the wrapped container's field
 * settings on each access.
 */
using System;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    public class Field : ContainerWrapperBase, IFormField
    {
        public Field(IContainer toWrap) 
            : base(toWrap)
        {
            if (toWrap != null && toWrap.ContainerType != ContainerType.FormField)
            {
                throw new ArgumentException("Container must be of ContainerType.Field");
            }
        }

        public IFormFieldSettings Settings
        {
            get { return Container.GetSettings<IFormFieldSettings>(); }
        }
    }
}
