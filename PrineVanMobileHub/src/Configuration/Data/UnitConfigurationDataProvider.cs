/*
 * Syncs Unit rows through the shared base sync loop, keyed by the unit code string in column 0.
 */
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    public class UnitConfigurationDataProvider : BaseApplicationConfigurationDataProvider<UnitEntity, string>
    {
        public UnitConfigurationDataProvider(IHubApiWrapper api = null) : base(api) { }

        protected override string EntityModelName
        {
            get { return "Unit"; }
        }

        protected override bool TryGetPrimaryKeyFromCsvResult(string[] csvRow, out string primaryKey)
        {
            // An empty code yields no key, and the base loop logs the row and counts it toward the
            // error limit.
            if(!string.IsNullOrEmpty(csvRow[0]))
            {
                primaryKey = csvRow[0];
                return true;
            }
            primaryKey = null;
            return false;
        }

        protected override UnitEntity CreateNewEntity(string primaryKey)
        {
            return new UnitEntity { UnitCode = primaryKey };
        }

        protected override bool UpdateEntityFromCsvResult(UnitEntity entity, string[] csvRow)
        {
            bool isDirty = false;

            // Blank name or symbol cells keep the stored text. The unit type id changes only when
            // column 3 parses as an int.
            if (!string.IsNullOrEmpty(csvRow[1]) && entity.Unit != csvRow[1])
            {
                entity.Unit = csvRow[1];
                isDirty = true;
            }

            if (!string.IsNullOrEmpty(csvRow[2]) && entity.Symbol != csvRow[2])
            {
                entity.Symbol = csvRow[2];
                isDirty = true;
            }

            int unitTypeId;
            if(int.TryParse(csvRow[3], out unitTypeId) && entity.UnitTypeId != unitTypeId)
            {
                entity.UnitTypeId = unitTypeId;
                isDirty = true;
            }

            // The unit type name is read only when the row has exactly five columns and the cell
            // is non-empty.
            if(csvRow.Length == 5 && !string.IsNullOrEmpty(csvRow[4]) && entity.UnitType != csvRow[4])
            {
                entity.UnitType = csvRow[4];
            }

            return isDirty;
        }
    }
}
