/*
 * Maps a form relationship to the Android lookup control that edits it. The control type is picked
 * from the relationship's settings entity name, and every control gets the same context and
 * relationship.
 */
using Android.Content;
using System;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
	public class AndroidRelationshipLookupBuilder
	{
        protected Context Context { get; private set; }

		public AndroidRelationshipLookupBuilder(Context context)
		{
			Context = context;
		}

		public IContainerControl Build(IFormRelationship relationship)
		{
			IContainerControl control = null;

			if (relationship.Settings != null)
            {
				// Lower-casing makes the match case-insensitive, so "ListItem", "List Item" and
				// "LISTITEM" all reach the list item control.
				var entityName = relationship.Settings.EntityName.ToLowerInvariant();
                switch (entityName)
				{
					case "list item":
					case "listitem":
						control = new ListItemDialogLookupControl (Context, relationship);
						break;
					case "location":
						control = new LocationTreeLookupControl (Context, relationship);
						break;
					case "person":
						control = new PersonAutoSuggestLookupControl(Context, relationship);
						break;
					case "agency":
						control = new AgencyDialogLookupControl(Context, relationship);
						break;
                    case "unit":
                        control = new UnitDialogLookupControl(Context, relationship);
                        break;
					case "checklist":
						control = new ChecklistDialogLookupControl(Context, relationship);
						break;
				}
			}

			// Null when the relationship has no settings or when its entity name matches none of
			// the cases, so callers must handle a null control.
			return control;
		}
	}
}
