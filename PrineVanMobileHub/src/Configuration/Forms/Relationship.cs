/*
 * A typed view over a FormRelationship container: the constructor throws ArgumentException for any
 * other non-null container type, and Settings reads IFormRelationshipSettings from the wrapped
 * container on every access.
 */
using System;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    public class Relationship : ContainerWrapperBase, IFormRelationship
    {
        public Relationship(IContainer toWrap)
            : base(toWrap)
        {
            if (toWrap != null && toWrap.ContainerType != ContainerType.FormRelationship)
            {
                throw new ArgumentException("Container must be of ContainerType.Field");
            }
        }

        public IFormRelationshipSettings Settings
        {
            get { return Container.GetSettings<IFormRelationshipSettings>(); }
        }
    }
}
