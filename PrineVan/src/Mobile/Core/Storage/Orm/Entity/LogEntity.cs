/*
 * Stores one log entry as a row with severity, event time, title and description, saved through
 * EntityBase.
 */
using System;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class LogEntity : EntityBase, IEntityStorageSupportEntity
	{
		[PrimaryKey, AutoIncrement]
		public int LogId { get; set; }

		public string Severity { get; set; }
		public DateTime EventDate { get; set; }
		public string Title { get; set; }

		public string Description { get; set; }
	}
}
