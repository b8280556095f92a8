namespace PrineVan.Mobile.Core.UI.Controller
{
    /// <summary>
    ///     Interface that defines the genealogy of a record
    /// </summary>
    public interface IMultiRelationshipData
    {
        /// <summary>
        /// The Parent pair is the direct owner. The RootParent pair is the top of the chain.
        /// </summary>
        string ParentType { get; set; }
        int ParentId { get; set; }
        string RootParentType { get; set; }
        int RootParentId { get; set; }
        /// <summary>
        /// RelationshipName and RelationshipEntityName are read-only.
        /// </summary>
        string RelationshipName { get; }
        string RelationshipEntityName { get; }
    }
}
