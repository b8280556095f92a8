/*
 * A controller tied to a parent and a root parent, each given by type name and id, with bind,
 * validate and save steps.
 */
namespace PrineVan.Mobile.Core.UI.Controller
{
    public interface IAttachmentController
    {
        string ParentType { get; set; }
        int ParentId { get; set; }
        string RootParentType { get; set; }
        int RootParentId { get; set; }

        void DataBind();
        bool Validate();
        bool Save(bool explicitSave);
    }
}
