/*
 * Works out a flags value for a form relationship. Lookup, Template and View are each OR-ed in
 * independently, and a null relationship gives None. For example, settings with a Lookup and a
 * View but no child containers give Lookup | View.
 */
using System.Linq;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Container
{
    public static class FormRelationshipUtilities
    {
        public static FormRelationshipType GetFormRelationshipType(this IFormRelationship relationship)
        {
            // Starts at None, and each check below can only add a bit.
            FormRelationshipType type = FormRelationshipType.None;
            if (relationship != null)
            {
                // Has Lookup?
                if (relationship.Settings != null && relationship.Settings.Lookup != null)
                {
                    type |= FormRelationshipType.Lookup;
                }

                // Has Template?
                if (relationship.Containers != null && relationship.Containers.Count() > 0)
                {
                    // Having any child container at all counts as a template.
                    type |= FormRelationshipType.Template;
                }

                // Is a View?
                if (relationship.Settings != null && relationship.Settings.View != null)
                {
                    type |= FormRelationshipType.View;
                }
            }
            return type;
        }
    }
}
