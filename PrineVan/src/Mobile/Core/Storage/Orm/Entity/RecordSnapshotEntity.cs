/*
 * Stores a serialized record request for a record at a given date, with flags for whether sync
 * state was updated and whether it failed.
 */
using System;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class RecordSnapshotEntity : EntityBase
	{
		[PrimaryKey, AutoIncrement]
		public int RecordSnapshotId { get; set; }

		public int RecordId { get; set; }
		public bool UpdatedSyncState { get; set; }
		public string SerializedRecordRequest { get; set; }
		public DateTime Date { get; set; }
		public bool HasFailed { get; set; }
	}
}
