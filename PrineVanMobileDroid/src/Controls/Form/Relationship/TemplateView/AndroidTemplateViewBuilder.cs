/*
 * Picks the container control for a form relationship by the last segment of its settings' entity
 * name. "file" and "image" give an attachment control, "answer" gives an answer control, and any
 * other name or missing settings give null.
 */
namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView {
    using Android.Content;

    using PrineVan.Mobile.Core.UI.Container;
    using PrineVan.Platform.Configuration.Forms;

    public class AndroidTemplateViewBuilder {
        protected Context Context { get; private set; }

        public AndroidTemplateViewBuilder(Context context) {
            this.Context = context;
        }

        public IContainerControl Build(IFormRelationship relationship) {
            IContainerControl control = null;
            if (relationship.Settings != null) {
                // Example: "Forms/Image" parses to "Image", which is lowercased to "image" and
                // selects the attachment control. A null name stays null, matches no case and
                // leaves the result null.
                string entityName = this.ParseEntityName(relationship.Settings.EntityName)?.ToLowerInvariant();
                switch (entityName) {
                    case "file":
                    case "image":
                        control = new AttachmentTemplateViewControl(this.Context, relationship);
                        break;
                    case "answer":
                        control = new AnswerTemplateViewControl(this.Context, relationship);
                        break;
                }
            }

            return control;
        }

        protected string ParseEntityName(string fullEntityName) {
            if (fullEntityName != null && fullEntityName.Contains("/")) {
                // Only the text after the last slash is kept, so a name ending in a slash yields
                // an empty string.
                return fullEntityName.Substring(fullEntityName.LastIndexOf('/') + 1);
            }
            else
                return fullEntityName;
        }
    }
}
