/*
 * Maps CSV rows of ListItem model data onto ListItemEntity records for the base configuration
 * provider. Column 0 is the integer key, and columns 1 to 6 carry the list type code, code, item,
 * description, active flag and list order. UpdateEntityFromCsvResult reports whether any field
 * changed, and rows need at least seven columns.
 */
using System;

using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    public class ListItemConfigurationDataProvider : BaseApplicationConfigurationDataProvider<ListItemEntity, int>
    {
        protected override string EntityModelName
        {
            get { return "ListItem"; }
        }
        
		public ListItemConfigurationDataProvider(IHubApiWrapper api = null) : base(api)
		{
		}

        protected override bool TryGetPrimaryKeyFromCsvResult(string[] csvRow, out int primaryKey)
        {
            // A non-integer first column makes this return false, leaving primaryKey as 0.
            return int.TryParse(csvRow[0], out primaryKey);
        }
       
        protected override ListItemEntity CreateNewEntity(int primaryKey)
        {
            return new ListItemEntity() { ListItemId = primaryKey };
        }

        protected override ModelDataRequest CreateRequestApiData(string languageCode, bool formConfigurationChanged, DateTime? since)
        {
            // When form configuration changed, no since date is passed on; otherwise the given
            // date is kept.
            return base.CreateRequestApiData(languageCode, formConfigurationChanged, (!formConfigurationChanged ? since : new DateTime?()));
        }
        
        protected override bool UpdateEntityFromCsvResult(ListItemEntity entity, string[] csvRow)
        {
            bool modified = false;

            // Empty text columns keep the stored value, so a blank column never clears these
            // fields.
            if (!string.IsNullOrEmpty(csvRow[1]) && entity.ListTypeCode != csvRow[1])
            {
                entity.ListTypeCode = csvRow[1];
                modified = true;
            }
            if (!string.IsNullOrEmpty(csvRow[2]) && entity.Code != csvRow[2])
            {
                entity.Code = csvRow[2];
                modified = true;
            }
            if (!string.IsNullOrEmpty(csvRow[3]) && entity.Item != csvRow[3])
            {
                entity.Item = csvRow[3];
                modified = true;
            }
            if (!string.IsNullOrEmpty(csvRow[4]) && entity.Description != csvRow[4])
            {
                entity.Description = csvRow[4];
                modified = true;
            }

            // Only exactly "1" counts as active; "0", "true" or an empty column all set Active to
            // false.
            bool active = csvRow[5] == "1";
            if (entity.Active != active)
            {
                entity.Active = active;
                modified = true;
            }

            int listOrder;
            // A blank or non-numeric order clears the stored ListOrder. GetValueOrDefault treats a
            // null order as 0, so with a null ListOrder and a column of "0" the values compare
            // equal and the order stays null.
            if (int.TryParse(csvRow[6], out listOrder))
            {
                if (entity.ListOrder.GetValueOrDefault() != listOrder)
                {
                    entity.ListOrder = listOrder;
                    modified = true;
                }
            }
            else if (entity.ListOrder.HasValue)
            {
                entity.ListOrder = null;
                modified = true;
            }
            
            return modified;
        }
    }
}
