/*
 * Supplies the Person-specific parts of a configuration sync on top of the base provider: the
 * model name, a page size, the outgoing request, a GUID key from column 0, new entities, and a
 * per-row update of stored fields. UpdateEntityFromCsvResult returns whether any field changed.
 */
using System;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    public class PersonConfigurationDataProvider : BaseApplicationConfigurationDataProvider<PersonEntity, Guid>
    {
        public PersonConfigurationDataProvider(IHubApiWrapper api = null) : base(api) { }

        protected override string EntityModelName
        {
            get { return "Person"; }
        }

        /// <summary>
        /// Large lists are fetched 10000 rows per request.
        /// </summary>
        protected override int? PageSize
        {
            get { return 10000; }
        }

        /// <summary>
        /// The count is a repository query run on each request. Once any stored person has a
        /// non-empty user name or email, the caller's since value passes through unchanged.
        /// </summary>
        protected override ModelDataRequest CreateRequestApiData(string languageCode, bool formConfigurationChanged, DateTime? since)
        {
            // ignore "since" when no people have user names or emails, so that the full list is requested
            if(Repository.GetCount<PersonEntity>(new EntityPredicateExpression<PersonEntity>(p => p.UserName != null && p.UserName != string.Empty || (p.Email != null && p.Email != string.Empty))) == 0)
            {
                since = null;
                ApplicationUsage.Debug("Modified since date for Person Config Data request", "First request since PersonEntity update");
            }

            return base.CreateRequestApiData(languageCode, formConfigurationChanged, since);
        }
        /// <summary>
        /// A row whose first column is not a GUID is rejected and counted as an error.
        /// </summary>
        protected override bool TryGetPrimaryKeyFromCsvResult(string[] csvRow, out Guid primaryKey)
        {
            return Guid.TryParse(csvRow[0], out primaryKey);
        }

        protected override PersonEntity CreateNewEntity(Guid primaryKey)
        {
            return new PersonEntity { PersonId = primaryKey };
        }

        protected override bool UpdateEntityFromCsvResult(PersonEntity entity, string[] csvRow)
        {
            bool isDirty = false;

            // A blank display name keeps the stored value. Email and UserName below are copied
            // even when empty, so the server can clear those two.
            if (!string.IsNullOrEmpty(csvRow[1]) && entity.DisplayName != csvRow[1])
            {
                entity.DisplayName = csvRow[1];
                isDirty = true;
            }

            // Only exactly "1" counts as active; a blank or any other value sets Active to false.
            var active = csvRow[2] == "1";
            if (entity.Active != active)
            {
                entity.Active = active;
                isDirty = true;
            }

            // extra columns are only sent by newer servers
            if (csvRow.Length > 3)
            {
                // The same rule applies to Archived: anything but "1" clears it.
                var archived = csvRow[3] == "1";
                if(entity.Archived != archived)
                {
                    entity.Archived = archived;
                    isDirty = true;
                }

                // add email
                if(entity.Email != csvRow[4])
                {
                    entity.Email = csvRow[4];
                    isDirty = true;
                }

                // add username
                if(entity.UserName != csvRow[5])
                {
                    entity.UserName = csvRow[5];
                    isDirty = true;
                }
            }

            // This is true when at least one field was assigned. For example, a row whose values
            // all match the stored entity returns false.
            return isDirty;
        }
    }
}
