/*
 * Saves a snapshot of a record as a RecordSnapshotEntity that holds the UTC time and a
 * JSON-serialized request built from the record. It then sets the record's current workflow state
 * on its active attachments that have neither a SyncId nor a workflow state yet. The class is a
 * lazily created singleton, reached only through Instance because the constructor is private.
 */
using System;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Snapshot;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Hub.Api.Data;

namespace PrineVan.Mobile.Hub.Snapshot
{
  public class RecordSnapshotProvider : IRecordSnapshotProvider
  {
    private static IRecordSnapshotProvider instance;

    private RecordSnapshotProvider()
    { }

    public RecordSnapshotEntity TakeSnapshot( RecordEntity record )
    {
      if ( record == null )
      {
        return null;
      }

      // The sync state counts as updated when the record's workflow state equals its sync state or
      // is "Draft".
      bool updateSyncStatus = record.WorkflowEntityStateName == record.SyncWorkflowEntityStateName ||
          record.WorkflowEntityStateName == "Draft";

      // A record with SyncActive true but no SyncId yet is never marked as updated. For example, a
      // "Draft" record with SyncActive true and SyncId null ends with the flag false.
      if ( updateSyncStatus && record.SyncActive == true && record.SyncId == null )
      {
        updateSyncStatus = false;
      }

      // The request provider receives the inverse of the flag, so the request it builds depends on
      // the outcome of the checks above.
      IRecordRequestProvider recordRequestProvider = new RecordRequestProvider( !updateSyncStatus );

      RecordSnapshotEntity recordSnapshotEntity = new RecordSnapshotEntity()
      {
        RecordId = record.RecordId,
        Date = DateTime.UtcNow,
        UpdatedSyncState = updateSyncStatus,
        SerializedRecordRequest = JsonConvert.SerializeObject(
        recordRequestProvider.CreateRecordRequest( record ) )
      };
      // The snapshot is saved before any attachment is touched, so it exists even if an attachment
      // save fails later.
      recordSnapshotEntity.Save();

      string parentType = EntityParentUtilities.GetParentType<RecordEntity>();
      int parentId = record.RecordId;

      // Only attachments that are unsynced and have no state yet are picked up, so a second call
      // leaves alone those already tagged by an earlier call.
      var attachments = AttachmentEntityUtilities.GetAllActiveAttachments( parentType,
          parentId,
          new EntityPredicateExpression<AttachmentEntity>( a => a.SyncId == null ),
          new EntityPredicateExpression<AttachmentEntity>( a => a.WorkflowEntityStateName == null ) );

      foreach ( AttachmentEntity entity in attachments )
      {
        entity.WorkflowEntityStateName = record.WorkflowEntityStateName;
        entity.Save();
      }

      return recordSnapshotEntity;
    }

    public static IRecordSnapshotProvider Instance
    {
      get
      {
        if ( instance == null )
        {
          instance = new RecordSnapshotProvider();
        }

        return instance;
      }
    }
  }
}
