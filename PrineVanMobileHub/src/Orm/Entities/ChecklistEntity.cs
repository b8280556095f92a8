/*
 * Maps a checklist record onto the SQLite table "checklist" and exposes its comma-separated
 * location ids as integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
	[ConfigurationModel("Checklist")]
    [Table("checklist")]
    public sealed class ChecklistEntity : EntityBase
    {
		/// <summary>
		/// A local row key that SQLite generates, separate from ChecklistId, which holds the
		/// configuration "Id".
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		[ConfigurationField("Module")]
        public string Module { get; set; }

		[ConfigurationField("Id")]
		public int ChecklistId { get; set; }

		[ConfigurationField("Root Checklist"), Indexed]
		public int RootChecklistId { get; set; }

		[ConfigurationField("Root Question")]
		public int RootQuestionId { get; set; }

		[ConfigurationField("Workflow Entity Name")]
		public string WorkflowEntityName { get; set; }

		[ConfigurationField("Checklist Type")]
        public string ChecklistType { get; set; }
        
		[ConfigurationField("Title"), Collation("NOCASE")]
		public string Title { get; set; }

        [ConfigurationField("Checklist Code")]
        public string ChecklistCode { get; set; }
        
		/// <summary>
		/// Comma-separated location ids, for example "3,7", which are read through
		/// ApplicableLocations.
		/// </summary>
		[ConfigurationField("Location")]
		public string ApplicableLocationIds { get; set; }
		
		[ConfigurationField("Published")]
		public bool Published { get; set; }

		[ConfigurationField("Active"), Indexed]
		public bool Active { get; set; }

		[ConfigurationField("Archived")]
		public bool Archived { get; set; }

		/// <summary>
		/// This is not stored as a column. Parsing is deferred, so each enumeration splits the
		/// string again. An empty segment or a non-numeric id throws FormatException at that point,
		/// and null or empty text gives no ids.
		/// </summary>
		[Ignore]
		public IEnumerable<int> ApplicableLocations
		{
			get
			{
				if (!string.IsNullOrEmpty(ApplicableLocationIds))
				{
					return ApplicableLocationIds.Split(',').Select(id => Convert.ToInt32(id));
				}

				else
				{
					return Enumerable.Empty<int>();
				}
			}
		}
    }
}
