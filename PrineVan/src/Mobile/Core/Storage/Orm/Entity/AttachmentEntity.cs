/*
 * Maps an attachment row in the SQLite table via sqlite-net attributes, linking a file to a parent
 * and a root parent by type and id; saving and deleting come from EntityBase.
 */
using System;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class AttachmentEntity : EntityBase, IEquatable<AttachmentEntity>
	{
		public AttachmentEntity()
		{
			EditActive = null;
		}

		[PrimaryKey, AutoIncrement]
		public int AttachmentId { get; set; }

		public int? SyncId { get; set; }

		/// <summary>
		/// ParentType and ParentId form one composite index in that column order, so lookups by
		/// type and then id can use it.
		/// </summary>
		[Indexed("ParentType_ParentId", 1)]
		public string ParentType { get; set; }

		[Indexed("ParentType_ParentId", 2)]
		public int ParentId { get; set; }

		[Indexed("RootParentType_RootParentId", 1)]
		public string RootParentType { get; set; }

		[Indexed("RootParentType_RootParentId", 2)]
		public int RootParentId { get; set; }

		public string RelationshipEntityName { get; set; }

		public string WorkflowEntityStateName { get; set; }

		public string FilePath { get; set; }

		public string FilePathType { get; set; }
		
		/// <summary>
		/// NOCASE makes comparisons and sorting on FileName ignore letter case.
		/// </summary>
		[Collation("NOCASE")]
		public string FileName { get; set; }
		
		public string Description { get; set; }

		public string AttachmentType { get; set; }
		
		[Indexed]
		public bool Active { get; set; }
		public bool? EditActive { get; set; }
		public bool? SyncActive { get; set; }

		[Indexed]
		public bool Dirty { get; set; }

		/// <summary>
		/// Compares only the auto-increment key, so two unsaved attachments, both with AttachmentId
		/// 0, count as equal.
		/// </summary>
		public bool Equals(AttachmentEntity other)
		{
			return AttachmentId == other.AttachmentId;
		}
	}
}
