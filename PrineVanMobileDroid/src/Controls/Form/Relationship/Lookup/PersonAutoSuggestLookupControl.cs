/*
 * Adapts the auto-suggest lookup to person entities. It supplies a person adapter for suggestions
 * and passes hint, instruction and no-result strings to the lookup activity as intent extras. It
 * stores a selection as the person's Guid id and restores it by converting the value back to a
 * Guid and loading that person from the repository. The text shown for a person is their display
 * name.
 */
namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    using System;
    using System.Linq;
    using Activities.Form;
    using Adapters.Lookup;
    using Android.Content;
    using Android.Widget;
    using static Application.AndroidApplication;
    using Mobile.Core.DataConversion;
    using Mobile.Core.Storage.Orm;
    using Mobile.Hub.Orm.Entities;
    using Platform.Configuration;
    using Platform.Configuration.Forms;

    public class PersonAutoSuggestLookupControl : AutoSuggestLookupControl<PersonEntity>
    {                  
        public PersonAutoSuggestLookupControl(Context context, IContainer config) 
            : base(context, config)
        {
        }

        protected override ILookupAdapter<PersonEntity> CreateAutoSuggestLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            // Passes the lookup configuration and context unchanged to a person adapter, which
            // supplies the suggestions.
            return new Adapters.Lookup.PersonAdapter(this.Context, lookup, configContext);
        }

        protected override void AddExtraIntentValues(Intent intent)
        {
            base.AddExtraIntentValues(intent);
            // The base extras go in first. When free text is allowed, the hint and instructions
            // use the select-or-type strings; otherwise they use the select-only ones.
            intent.PutExtra("AutoSuggestEditTextHintText", this.Resources.GetString(this.AllowTextValue ? Resource.String.PeopleSelectOrTypeHint : Resource.String.PeopleSelectHint));
            intent.PutExtra("AutoSuggestLabelTextViewText", this.Resources.GetString(this.AllowTextValue ? Resource.String.PersonLookupInstructions : Resource.String.PersonLookupInstructionsNoTextAllowed));
            intent.PutExtra("AutoSuggestNoRecordsTextViewText", this.Resources.GetString(Resource.String.PeopleNoRecordsFound));
        }         

        protected override bool TryGetValueFromSelectedItem<TVariableType>(PersonEntity selectedItem, out TVariableType value)
        {
            // Reads the control's SelectedItem. With no selection, the value stays at its default
            // and false tells the caller nothing was produced.
            if (this.SelectedItem != null)
            {
                value = DataConversionUtilities.FromGuid<TVariableType>(this.SelectedItem.PersonId);
                return true;
            }
            else
            {
                value = default(TVariableType);
                return false;
            }
        }   

        protected override bool TryGetSelectedEntityFromValue<TVariableType>(TVariableType value, out PersonEntity entity)
        {
            // A value that does not convert to a Guid gives null and so no entity. A Guid with no
            // matching person also returns false.
            Guid? vGuid = DataConversionUtilities.ToGuid<TVariableType>(value);
            if (vGuid != null)
            {
                entity = Repository.GetSingle<PersonEntity, Guid>(vGuid.Value);
                return entity != null;
            }
            else
            {
                entity = null;
                return false;
            }
        }

        protected override string GetDisplayText(PersonEntity value)
        {
            if (value == null)
            {
                // A cleared selection shows as empty text rather than failing on null.
                return String.Empty;
            }
            else
            {
                return value.DisplayName;
            }
        }
    }
}
