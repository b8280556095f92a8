/*
 * Maps an FAQ entry onto the SQLite table "faq". With no configuration attributes, each column
 * takes its property's name, and SQLite generates Id on insert.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
	[Table("faq")]
	public sealed class FaqEntity : EntityBase
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		public string Key { get; set; }
		public string Question { get; set; }
		public string Answer { get; set; }
		public string Filter { get; set; }
		public int Version { get; set; }
		public int ListOrder { get; set; }
		public bool Active { get; set; }
	}
}
