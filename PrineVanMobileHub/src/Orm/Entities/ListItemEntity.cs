/*
 * Maps a list item onto the SQLite table "listitem", pairs its columns with configuration fields
 * and links each item to a parent through ParentId.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
	[ConfigurationModel("List Item")]
	[Table("listitem")]
	public sealed class ListItemEntity : EntityBase
	{
        [ConfigurationField("Id"), PrimaryKey]
		public int ListItemId { get; set; }

        /// <summary>
        /// ListTypeCode is the first column of the composite index ListTypeCode_Code and Code is
        /// the second, so lookups by list type alone, or by type plus code, can use the index.
        /// </summary>
        [ConfigurationField("List Type"), Indexed("ListTypeCode_Code", 1), MaxLength(50)]
		public string ListTypeCode { get; set; }

        [ConfigurationField("Code"), Indexed("ListTypeCode_Code", 2), MaxLength(50)]
		public string Code { get; set; }

        [ConfigurationField("Title"), MaxLength(255), Collation("NOCASE")]
		public string Item { get; set; }

        [ConfigurationField("Description")]
		public string Description { get; set; }

        [ConfigurationField("Sequence")]
        public int? ListOrder { get; set; }

		[ConfigurationField("Active")]
		public bool Active { get; set; }

        [ConfigurationRelationship("Parent")]
        public int? ParentId { get; set; }
	}
}
