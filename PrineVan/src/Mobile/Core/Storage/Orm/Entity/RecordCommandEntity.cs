/*
 * Stores a row linking a record id to a command id, with an arguments string; neither id column is
 * indexed.
 */
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class RecordCommandEntity : EntityBase, IEntity
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		public int RecordId { get; set; }

		public int CommandId { get; set; }

		public string Arguments { get; set; }
	}
}
