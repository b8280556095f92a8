/*
 * Stores one timestamped event for a record, with a title and failure flag; RecordId and EventDate
 * are indexed separately.
 */
using System;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class RecordEventEntity : EntityBase
	{
		[PrimaryKey, AutoIncrement]
		public int EventId { get; set; }

		[Indexed]
		public int RecordId { get; set; }

		[Indexed]
		public DateTime EventDate { get; set; }

		[Collation("NOCASE")]
		public string Title { get; set; }

		public bool IsFailure { get; set; }
	}
}
