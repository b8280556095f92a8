/*
 * Maps an agency record onto the SQLite table "agency" and pairs each column with a named
 * configuration field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
	[ConfigurationModel("Agency")]
	[Table("agency")]
	public sealed class AgencyEntity : EntityBase
	{
		/// <summary>
		/// The key is not marked AutoIncrement, so the configuration Id set on the object is the
		/// value stored.
		/// </summary>
		[ConfigurationField("Id"), PrimaryKey]
		public int AgencyId { get; set; }

        [ConfigurationField("Code"), MaxLength(50)]
		public string Code { get; set; }

        /// <summary>
        /// NOCASE makes SQLite compare titles without regard to case.
        /// </summary>
        [ConfigurationField("Title"), MaxLength(255), Collation("NOCASE")]
		public string Agency { get; set; }

		[ConfigurationField("Active")]
		public bool Active	{ get; set; }

		[ConfigurationField("Archived")]
		public bool Archived { get; set; }
	}
}
