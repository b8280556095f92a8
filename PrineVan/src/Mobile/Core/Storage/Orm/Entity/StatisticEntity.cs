/*
 * Stores a named statistic event with a context string and a timestamp; its key is named LogId.
 */
using System;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class StatisticEntity : EntityBase, IEntityStorageSupportEntity
	{
		[PrimaryKey, AutoIncrement]
		public int LogId { get; set; }

		public string Name { get; set; }
		public string Context { get; set; }
		public DateTime EventDate { get; set; }
	}
}
