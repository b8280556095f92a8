/*
 * Syncs Location rows in pages of 10000 through the base loop, keyed by the integer in column 0.
 * It keeps each location's parent link in step with the remote ParentId column.
 */
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    public class LocationConfigurationDataProvider : BaseApplicationConfigurationDataProvider<LocationEntity, int>
    {
        public LocationConfigurationDataProvider(IHubApiWrapper api = null) : base(api) { }

        protected override string EntityModelName
        {
            get { return "Location"; }
        }

        /// <summary>
        /// Turns on paging. The base loop requests the next page only after a page returns exactly
        /// 10000 rows.
        /// </summary>
        protected override int? PageSize
        {
            get { return 10000; }
        }

        protected override bool TryGetPrimaryKeyFromCsvResult(string[] csvRow, out int primaryKey)
        {
            return int.TryParse(csvRow[0], out primaryKey);
        }

        protected override LocationEntity CreateNewEntity(int primaryKey)
        {
            return new LocationEntity { LocationId = primaryKey };
        }

        // remote fields [LocationId],[Code],[Location],[Level],[Active],[Archived],[ParentId]
        protected override bool UpdateEntityFromCsvResult(LocationEntity entity, string[] csvRow)
        {
            bool isDirty = false;

            // Blank code or name cells keep the stored text, and a level that fails to parse keeps
            // the stored level.
            if(!string.IsNullOrEmpty(csvRow[1]) && entity.Code != csvRow[1])
            {
                entity.Code = csvRow[1];
                isDirty = true;
            }

            if(!string.IsNullOrEmpty(csvRow[2]) && entity.Location != csvRow[2])
            {
                entity.Location = csvRow[2];
                isDirty = true;
            }

            int level;
            if(int.TryParse(csvRow[3], out level) && entity.Level != level)
            {
                entity.Level = level;
                isDirty = true;
            }

            var active = csvRow[4] == "1";
            if(entity.Active != active)
            {
                entity.Active = active;
                isDirty = true;
            }

            var archived = csvRow[5] == "1";
            if (entity.Archived != archived)
            {
                entity.Archived = archived;
                isDirty = true;
            }

            int parentId;
            // An empty or unparsable ParentId clears the link to null. GetValueOrDefault treats a
            // null parent as 0, so a remote parent of 0 against a stored null is not seen as a
            // change and stays null.
            if(int.TryParse(csvRow[6], out parentId))
            {
                if(entity.ParentId.GetValueOrDefault() != parentId)
                {
                    entity.ParentId = parentId;
                    isDirty = true;
                }
            }
            else if(entity.ParentId != null)
            {
                entity.ParentId = null;
                isDirty = true;
            }

            return isDirty;
        }
    }
}
