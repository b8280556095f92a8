/*
 * Stores a message row with category, title and body, keyed by an auto-increment id.
 */
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class MessageEntity : EntityBase
	{
		[PrimaryKey, AutoIncrement]
		public int MessageId { get; set; }

		public string Category { get; set; }

		public string Title { get; set; }

		public string Body { get; set; }
	}
}
