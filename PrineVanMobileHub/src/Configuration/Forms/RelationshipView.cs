using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    /// <summary>
    /// A relationship resolution view for mobile.
    /// </summary>
    public class RelationshipView : IFormRelationshipView
    {
        /// <summary>
        /// Adds no members of its own beyond the interface.
        /// </summary>
        public RelationshipView()
        {
        }
    }
}
