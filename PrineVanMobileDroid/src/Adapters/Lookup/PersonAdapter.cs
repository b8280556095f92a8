/*
 * Serves people for a lookup as PersonSuggestion rows that show each person's display name. Its
 * own list query returns nothing, and Exists instead asks the lookup directly for the given person
 * ids. People are compared by PersonId through PersonEqualityComparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;
using Java.Lang;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
    public class PersonAdapter : EntityLookupAdapter<PersonEntity, PersonAdapter.PersonSuggestion>
    {
        public const string Key = "PersonAdapter";
        public override string AdapterKey { get { return Key; } }
        /// <summary>
        /// Created on first read and reused after that.
        /// </summary>
        private IEqualityComparer<PersonEntity> equalityComparer;
        public override IEqualityComparer<PersonEntity> EqualityComparer
        {
            get
            {
                if ((equalityComparer == null))
                    equalityComparer = new PersonEqualityComparer();

                return equalityComparer;
            }
        }

        public PersonAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext) : base (context, lookup, configContext) { }

        protected override PersonSuggestion ConvertToDisplay(PersonEntity item)
        {
            return new PersonSuggestion(item.PersonId, item.DisplayName);
        }

        protected override IEnumerable<PersonEntity> PerformLookup(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            // Override base, we don't want to do anything with this
            return Enumerable.Empty<PersonEntity>();
        }

        /// <summary>
        /// Answers from the lookup rather than from loaded rows. Given people with ids A and B,
        /// where the lookup returns only A, existingItems holds A and the result is true. Null or
        /// empty input, or no Lookup, gives false.
        /// </summary>
        public override bool Exists(IEnumerable<PersonEntity> items, out IEnumerable<PersonEntity> existingItems)
        {
            if(items == null || !items.Any() || this.Lookup == null)
            {
                existingItems = Enumerable.Empty<PersonEntity>();
                return false;
            }
            
            // The ids are copied into a list first, so the predicate checks a fixed set instead of
            // enumerating the input again.
            var currentIds = items.Select(sp => sp.PersonId).ToList();
            existingItems = Lookup.GetLookupData<PersonEntity>(this.ConfigurationContext, null, new EntityPredicateExpression<PersonEntity>(p => currentIds.Contains(p.PersonId)));
            return existingItems.Any();
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can sit in the Android adapter; ToString supplies
        /// the row text.
        /// </summary>
        public class PersonSuggestion : Java.Lang.Object
        {
            public Guid PersonID { get; private set; }
            public string DisplayName { get; private set; }

            public PersonSuggestion(Guid personId, string displayName)
            {
                PersonID = personId;
                DisplayName = displayName;
            }

            public override string ToString()
            {
                return DisplayName;
            }
        }
    }
}
