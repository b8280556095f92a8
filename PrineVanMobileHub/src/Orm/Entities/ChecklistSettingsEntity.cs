/*
 * Stores a checklist's settings text in the SQLite table "checklistsettings", under a generated
 * row id, and finds it through the indexed ChecklistID.
 */
using PrineVan.Mobile.Core.Storage.Orm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
	[Table("checklistsettings")]
	public sealed class ChecklistSettingsEntity : EntityBase
    {
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }

		[ConfigurationField("ChecklistID"), Indexed]
		public int ChecklistID { get; set; }

		public string ChecklistSettings { get; set; }
    }
}
