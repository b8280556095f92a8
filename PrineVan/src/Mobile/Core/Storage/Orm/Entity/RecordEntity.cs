/*
 * Stores a workflow record as a row, keeping current, edit and sync copies of its data as JSON
 * string columns. Each column is backed by an ignored in-memory dictionary, and the IDataEntity
 * and ISyncedEntity views read and write those same properties. Save ensures a non-empty GUID
 * before handing off to EntityBase, and UniqueIdentifier prefers that GUID over the numeric key.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class RecordEntity : EntityBase, IDataEntity, ISyncedEntity, IEquatable<RecordEntity>
	{
		public RecordEntity()
		{
			// Each new instance gets a fresh GUID; for a row loaded through sqlite-net, the stored
			// value is then assigned through the setter.
			RecordGuid = Guid.NewGuid();
		}

		[PrimaryKey, AutoIncrement]
		public int RecordId { get; set; }
		public Guid RecordGuid { get; set; }

		[Collation("NOCASE")]
		public string Title { get; set; }

		public string WorkflowEntityName { get; set; }
		public string WorkflowEntityStateName { get; set; }
		public string SyncWorkflowEntityStateName { get; set; }

		[Indexed]
		public DateTime? PrimaryDate { get; set; }

		[Indexed]
		public int? SyncId { get; set; }
		
		public string RawSyncInformation { get; set; }
		public string SyncNumber { get; set; }
		public int? SyncVersion { get; set; }

		/// <summary>
		/// The column holds RecordData as JSON: each get serializes the current dictionary, and
		/// each set replaces it with a newly parsed one, so dictionary edits reach the column only
		/// when the row is next written.
		/// </summary>
		public string SerializedRecordData
		{
			get
			{
				return RecordData.ToJsonString();
			}
			set
			{
				RecordData = value.FromJsonToRecord();
			}
		}

		/// <summary>
		/// Ignore keeps the dictionary out of the table; only SerializedRecordData above is stored.
		/// </summary>
		[Ignore]
		public IDictionary<string, dynamic> RecordData { get; set; }
		IDictionary<string, dynamic> IDataEntity.Data
		{
			get
			{
				return RecordData;
			}
			set
			{
				RecordData = value;
			}
		}

		public string EditSerializedRecordData
		{
			get
			{
				return EditRecordData.ToJsonString();
			}
			set
			{
				EditRecordData = value.FromJsonToRecord();
			}
		}

		[Ignore]
		public IDictionary<string, dynamic> EditRecordData { get; set; }

		IDictionary<string, dynamic> IDataEntity.EditData
		{
			get
			{
				return EditRecordData;
			}
			set
			{
				EditRecordData = value;
			}
		}

		public string SyncSerializedRecordData
		{
			get
			{
				return SyncRecordData.ToJsonString();
			}
			set
			{
				SyncRecordData = value.FromJsonToRecord();
			}
		}

		[Ignore]
		public IDictionary<string, dynamic> SyncRecordData { get; set; }
		IDictionary<string, dynamic> IDataEntity.SyncData
		{
			get
			{
				return SyncRecordData;
			}
			set
			{
				SyncRecordData = value;
			}
		}

		[Indexed]
		public bool Active { get; set; }
		public bool? SyncActive { get; set; }

		[Indexed]
		public bool Dirty { get; set; }


		int? ISyncedEntity.SyncId
		{
			get { return SyncId; }
			set { SyncId = value; }
		}

		/// <summary>
		/// For sync code, the entity name is WorkflowEntityName.
		/// </summary>
		string ISyncedEntity.EntityName
		{
			get { return WorkflowEntityName; }
		}

		/// <summary>
		/// Compares only RecordId, so unsaved records with key 0 equal each other even though their
		/// GUIDs differ.
		/// </summary>
		public bool Equals(RecordEntity other)
		{
			return RecordId == other.RecordId;
		}

		public override bool Save()
		{
			// Guards against an empty GUID, such as one assigned through the public setter, so
			// each saved record carries a non-empty GUID.
			if(RecordGuid == Guid.Empty)
			{
				RecordGuid = Guid.NewGuid();
			}
			return base.Save();
		}


		[Ignore]
		public string UniqueIdentifier
		{
			get
			{
				// Falls back to the numeric key only when RecordGuid is Guid.Empty; for example,
				// RecordId 42 with an empty GUID yields "42".
				return RecordGuid == Guid.Empty ? RecordId.ToString() : RecordGuid.ToString();
			}
		}
	}
}
