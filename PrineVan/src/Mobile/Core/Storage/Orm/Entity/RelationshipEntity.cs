/*
 * Stores a named relationship under a parent and a root parent, each identified by type name and
 * id. Its data is kept as current, edit and sync dictionaries stored in JSON columns. The
 * IDataEntity and ISyncedEntity views read and write the same backing properties, and persistence
 * comes from EntityBase unchanged.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class RelationshipEntity : EntityBase, IDataEntity, ISyncedEntity, IEquatable<RelationshipEntity>
	{
		[PrimaryKey, AutoIncrement]
		public int RelationshipId { get; set; }

		public int? SyncId { get; set; }

		/// <summary>
		/// Uses the same composite index names and column order as AttachmentEntity, with type
		/// first and id second.
		/// </summary>
		[Indexed("ParentType_ParentId", 1)]
		public string ParentType { get; set; }

		[Indexed("ParentType_ParentId", 2)]
		public int ParentId { get; set; }

		[Indexed("RootParentType_RootParentId", 1)]
		public string RootParentType { get; set; }

		[Indexed("RootParentType_RootParentId", 2)]
		public int RootParentId { get; set; }
		public string RelationshipName { get; set; }

		public string RelationshipEntityName { get; set; }
		public string SyncStateName { get; set; }
		
		/// <summary>
		/// Each get serializes RelationshipData, and each set replaces it with a newly parsed
		/// dictionary, so changes only reach the column when the row is written.
		/// </summary>
		public string SerializedRelationshipData
		{
			get
			{
				return RelationshipData.ToJsonString();
			}
			set
			{
				RelationshipData = value.FromJsonToRecord();
			}
		}

		/// <summary>
		/// Ignore keeps the dictionary out of the table; only the serialized string is stored.
		/// </summary>
		[Ignore]
		public IDictionary<string, dynamic> RelationshipData { get; set; }
		IDictionary<string, dynamic> IDataEntity.Data
		{
			get
			{
				return RelationshipData;
			}
			set
			{
				RelationshipData = value;
			}
		}

		public string EditSerializedRelationshipData
		{
			get
			{
				return EditRelationshipData.ToJsonString();
			}
			set
			{
				EditRelationshipData = value.FromJsonToRecord();
			}
		}

		[Ignore]
		public IDictionary<string, dynamic> EditRelationshipData { get; set; }
		IDictionary<string, dynamic> IDataEntity.EditData
		{
			get
			{
				return EditRelationshipData;
			}
			set
			{
				EditRelationshipData = value;
			}
		}

		public string SyncSerializedRelationshipData
		{
			get
			{
				return SyncRelationshipData.ToJsonString();
			}
			set
			{
				SyncRelationshipData = value.FromJsonToRecord();
			}
		}

		[Ignore]
		public IDictionary<string, dynamic> SyncRelationshipData { get; set; }
		IDictionary<string, dynamic> IDataEntity.SyncData
		{
			get
			{
				return SyncRelationshipData;
			}
			set
			{
				SyncRelationshipData = value;
			}
		}

		[Indexed]
		public bool Active { get; set; }
		public bool? EditActive { get; set; }
		public bool? SyncActive { get; set; }

		[Indexed]
		public bool Dirty { get; set; }

		public bool Valid { get; set; }

		int? ISyncedEntity.SyncId
		{
			get { return SyncId; }
			set { SyncId = value; }
		}

		/// <summary>
		/// Sync code sees RelationshipEntityName as the entity name, not RelationshipName.
		/// </summary>
		string ISyncedEntity.EntityName
		{
			get { return RelationshipEntityName; }
		}

		/// <summary>
		/// Compares only RelationshipId, so unsaved instances, all with key 0, equal each other.
		/// </summary>
		public bool Equals(RelationshipEntity other)
		{
			return RelationshipId == other.RelationshipId;
		}
	}
}
