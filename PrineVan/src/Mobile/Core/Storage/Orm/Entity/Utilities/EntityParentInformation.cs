/*
 * Carries an entity's direct parent and root parent as type-name and id pairs, which the answer
 * lookups match against stored relationships' parent fields.
 */
namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    /// <summary>
    /// Information container about an entity's parents
    /// </summary>
    public class EntityParentInformation
    {
        public string ParentType
        {
            get;
            set;
        }
        public int ParentId
        {
            get;
            set;
        }
        /// <summary>
        /// Equals ParentType when built by the two-argument CreateParentInformation.
        /// </summary>
        public string RootParentType
        {
            get;
            set;
        }
        public int RootParentId
        {
            get;
            set;
        }
    }
}
