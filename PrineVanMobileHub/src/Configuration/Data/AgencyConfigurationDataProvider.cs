/*
 * Maps Agency rows from the remote model-data CSV onto AgencyEntity records. It supplies the key
 * parsing, entity creation and field comparison that the shared base sync loop calls for each
 * downloaded row.
 */
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    public class AgencyConfigurationDataProvider : BaseApplicationConfigurationDataProvider<AgencyEntity, int>
    {
        public AgencyConfigurationDataProvider(IHubApiWrapper api = null) : base(api) { }

        protected override string EntityModelName
        {
            get { return "Agency"; }
        }

        protected override bool TryGetPrimaryKeyFromCsvResult(string[] csvRow, out int primaryKey)
        {
            // Column 0 must parse as an int. A failed parse makes the base loop log the row as
            // having no primary key and count it as an error.
            return int.TryParse(csvRow[0], out primaryKey);
        }

        protected override AgencyEntity CreateNewEntity(int primaryKey)
        {
            return new AgencyEntity { AgencyId = primaryKey };
        }

        protected override bool UpdateEntityFromCsvResult(AgencyEntity entity, string[] csvRow)
        {
            bool isDirty = false;

            // An empty code or name cell leaves the stored value unchanged, so blank cells never
            // clear existing data.
            if (!string.IsNullOrEmpty(csvRow[1]) && entity.Code != csvRow[1])
            {
                entity.Code = csvRow[1];
                isDirty = true;
            }

            if (!string.IsNullOrEmpty(csvRow[2]) && entity.Agency != csvRow[2])
            {
                entity.Agency = csvRow[2];
                isDirty = true;
            }

            // Only the exact text "1" means true. Any other value, including an empty cell, sets
            // the flag to false.
            var active = csvRow[3] == "1";
            if (entity.Active != active)
            {
                entity.Active = active;
                isDirty = true;
            }

            var archived = csvRow[4] == "1";
            if (entity.Archived != archived)
            {
                entity.Archived = archived;
                isDirty = true;
            }

            return isDirty;
        }
    }
}
