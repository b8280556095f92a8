/*
 * Drives editing of a record entity. It builds its form, after asking whether to recover edits
 * left unsaved; tracks the primary title and date from value providers; and saves, submits and
 * deletes the record together with the relationships and attachments rooted under it. Title and
 * date are held in fields while editing and are copied onto the entity only in OnPreExplicitSave.
 * ClearUnsavedChanges and HasDataToSubmit find children by RootParentId and RootParentType and
 * look only at dirty ones. SubmitEntity validates, saves, takes a snapshot, changes the workflow
 * status, moves data into the sync dictionaries and queues a push command.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Snapshot;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Prompt;
using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public class RecordController : BaseEntityController<RecordEntity>, ISubmitEntityController<RecordEntity>
    {
        /// <summary>
        /// Working copy of the title. It is seeded from the entity, updated from value providers,
        /// and written back to the entity in OnPreExplicitSave.
        /// </summary>
        private string PrimaryTitle;
        private DateTime? PrimaryDate;

        protected IRecordSnapshotProvider SnapshotProvider { get; private set; }

        /// <summary>
        /// Builds a new record for the given workflow category and status, with empty data
        /// dictionaries, marked Active and Dirty so that HasDataToSubmit reports it.
        /// </summary>
        public static RecordEntity CreateNewRelationship(string category, string status)
        {
            return new RecordEntity
            {
                WorkflowEntityName = category,
                WorkflowEntityStateName = status,
                RecordData = new Dictionary<string, object>(),
                EditRecordData = new Dictionary<string, object>(),
                SyncRecordData = new Dictionary<string, object>(),
                Dirty = true,
                Active = true
            };
        }

        public RecordController(RecordEntity entity, IRecordSnapshotProvider snapshotProvider = null) : base(entity)
        {
            if (entity != null)
            {
                PrimaryTitle = entity.Title;
                PrimaryDate = entity.PrimaryDate;
            }
            // Without a snapshot provider, EmptyApplicationMessageSender.Instance is used.
            SnapshotProvider = snapshotProvider ?? EmptyApplicationMessageSender.Instance;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Highlighting starts off; failed validations are shown through the prompt in
            // OnValidationComplete.
            Validator.Initialize().SetNeedsHighlighting(false);
            // The record is locked with the Background perspective as soon as the controller
            // initializes.
            ApplicationRecordLocker.Instance.Lock(Entity, RecordLockPerspective.Background);
        }

        // If the record is dirty, then prompt them if they want to recover what they left off on previously
        public async Task<IFormContainerControl> BuildForm(IContainerBuilder containerBuilder, IForm form)
        {
            // The prompt is shown only for existing records that are dirty. Answering No discards
            // the edits before the form is built, so the form binds to the stored data. Any other
            // answer keeps the edits.
            if (!Entity.IsNew() && Entity.Dirty)
            {
                string title = ApplicationStringProvider.GetString("Form_RecoverUnsavedChanges_Title");
                if ((await ApplicationFormPromptBuilder.Builder.WaitForPromptInputAsync<string>(title, null, PromptType.YesNo)) == PromptResult.No)
                {
                    ClearUnsavedChanges();
                }
            }

            // The cast requires the builder to return an IFormContainerControl for the form.
            return (IFormContainerControl)BuildContainer(containerBuilder, form);
        }

        // Removes edit data on the record and any relationships/attachments beneath it
        public void ClearUnsavedChanges()
        {
            // Edit data is replaced and Dirty is cleared; RecordData itself is left as it was.
            Entity.Dirty = false;
            Entity.EditRecordData = new Dictionary<string, object>();
            Entity.Save();

            string parentType = EntityParentUtilities.GetParentType<RecordEntity>();
            IEnumerable<RelationshipEntity> relationships = Repository.GetCollection<RelationshipEntity>(new EntityPredicateExpression<RelationshipEntity>(
                r => r.RootParentId == Entity.RecordId && r.RootParentType == parentType && r.Dirty == true));
            foreach (RelationshipEntity relationship in relationships)
            {
                relationship.EditRelationshipData = new Dictionary<string, object>();
                relationship.Dirty = false;

                // A pending EditActive of true sets Active to false, while a pending false leaves
                // Active unchanged; in both cases the pending value is cleared.
                if (relationship.EditActive.HasValue)
                {
                    if (relationship.EditActive.Value)
                    {
                        relationship.Active = false;
                    }
                    relationship.EditActive = null;
                }
                relationship.Save();
            }

            IEnumerable<AttachmentEntity> attachments = Repository.GetCollection<AttachmentEntity>(new EntityPredicateExpression<AttachmentEntity>(
                a => a.RootParentId == Entity.RecordId && a.RootParentType == parentType && a.Dirty == true));
            foreach (AttachmentEntity attachment in attachments)
            {
                // Pending activation on attachments is reverted by the same rule as for
                // relationships above.
                if (attachment.EditActive.HasValue)
                {
                    if (attachment.EditActive.Value)
                    {
                        attachment.Active = false;
                    }
                    attachment.EditActive = null;
                }

                attachment.Dirty = false;
                attachment.Save();
            }
        }

        protected override void OnExplicitSaveComplete()
        {
            // These events also decide the outcome of Delete: any event at all makes Delete keep
            // the record.
            RecordEventEntity evt = new RecordEventEntity
            {
                RecordId = Entity.RecordId,
                EventDate = DateTime.UtcNow,
                Title = ApplicationStringProvider.GetString("Record_Event_Saved")
            };
            evt.Save();
        }

        public override bool Delete()
        {
            // Relationships and attachments rooted at this record are deleted outright in every
            // case, before the record itself is handled.
            string parentType = EntityParentUtilities.GetParentType<RecordEntity>();
            Repository.Delete<RelationshipEntity>(new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentId == Entity.RecordId && r.RootParentType == parentType));
            Repository.Delete<AttachmentEntity>(new EntityPredicateExpression<AttachmentEntity>(a => a.RootParentId == Entity.RecordId && a.RootParentType == parentType));

            // Any RecordEventEntity counts, including the save events written by
            // OnExplicitSaveComplete. With no events, the record is deleted for good. Otherwise a
            // deleted event is written and the record is only marked inactive, and the result of
            // Save is returned.
            bool hadBeenSubmitted = Repository.GetCount<RecordEventEntity>(new EntityPredicateExpression<RecordEventEntity>(r => r.RecordId == Entity.RecordId)) != 0;
            if (!hadBeenSubmitted)
            {
                return Entity.Delete();
            }

            RecordEventEntity evt = new RecordEventEntity
            {
                RecordId = Entity.RecordId,
                EventDate = DateTime.UtcNow,
                Title = ApplicationStringProvider.GetString("Record_Event_Deleted")
            };
            evt.Save();

            Entity.Active = false;
            return Entity.Save();
        }

        protected override bool SetSelectedValue(IValueProvider provider)
        {
            // The base result is returned unchanged, and the primary values are refreshed whether
            // or not the value changed.
            bool changed = base.SetSelectedValue(provider);

            UpdatePrimaryValuesFromValueProvider(provider);
            return changed;
        }

        protected override void OnDataBoundValueProvider(IValueProvider provider)
        {
            UpdatePrimaryValuesFromValueProvider(provider);
        }

        /// <summary>
        /// Matching on ValueKey ignores case. For example, a key of "Reported Date" lowers to
        /// "reported date" and sets PrimaryDate unless HasDateProvider is true. Providers flagged
        /// IsPrimaryTitle or IsPrimaryDate are checked after the switch, so they overwrite the
        /// values whatever the Has flags say.
        /// </summary>
        protected virtual void UpdatePrimaryValuesFromValueProvider(IValueProvider provider)
        {
            if (provider != null && provider.ValueKey != null)
            {
                switch (provider.ValueKey.ToLowerInvariant())
                {
                    case "title":
                        if (!HasTitleProvider)
                        {
                            PrimaryTitle = provider.GetValue<string>();
                        }
                        break;
                    case "reported date":
                    case "reporteddate":
                    case "reportdate":
                        if (!HasDateProvider)
                        {
                            PrimaryDate = provider.GetValue<DateTime?>();
                        }
                        break;
                    default:
                        break;
                }
                if (provider.IsPrimaryTitle)
                {
                    try
                    {
                        // The Title expression is tried first; any exception falls back to the
                        // provider's raw value.
                        PrimaryTitle = provider.GetExpressionValue<string>("Title");
                    }
                    catch (Exception)
                    {
                        PrimaryTitle = provider.GetValue<string>();
                    }
                }

                if (provider.IsPrimaryDate)
                {
                    PrimaryDate = provider.GetValue<DateTime?>();
                }
            }
        }

        protected override void GetParentInformationForRelationship(out string parentType, out int parentId, out string rootParentType, out int rootParentId)
        {
            // A record is its own root, so parent and root are both this record.
            rootParentType = parentType = EntityParentUtilities.GetParentType<RecordEntity>();
            rootParentId = parentId = Entity.RecordId;
        }

        protected override void OnPreExplicitSave()
        {
            base.OnPreExplicitSave();

            // These values are copied after the base pre-save step has run.
            Entity.PrimaryDate = PrimaryDate;
            Entity.Title = PrimaryTitle;
        }

        protected override void OnValidationComplete(bool validationSuccess, bool isSilent)
        {
            base.OnValidationComplete(validationSuccess, isSilent);
            // Only a failed validation that is not silent shows the triggers and a prompt listing
            // the messages.
            if (!validationSuccess && !isSilent)
            {
                foreach (ITriggerValidation tracker in ValidationInitiator)
                {
                    tracker.DisplayTrigger(validationSuccess);
                }

                IDictionary<string, IEnumerable<string>> messages = Validator.GetValidationMessages();

                string title = ApplicationStringProvider.GetString("Form_Validation_Title");
                ApplicationFormPromptBuilder
                .Builder
                .BuildFormPrompt(title, messages, new[] { PromptButton.CreateOkButton() })
                .Display();
            }
        }

        public bool SubmitEntity(bool needValidation, string nextStatus)
        {
            // With needValidation false, validation is skipped entirely.
            if (needValidation && !Validate(true, false))
            {
                return false;
            }

            // The record is saved before the snapshot is taken.
            Save(true);

            RecordSnapshotEntity snapshotEntity = SnapshotProvider.TakeSnapshot(Entity);
            // If no snapshot is returned, submission stops after the save, with the status
            // unchanged and no command queued.
            if (snapshotEntity == null)
            {
                return false;
            }

            int commandId;
            // The old status is kept before it is overwritten, so the queued command gets both the
            // old and the new status.
            string oldStatus =  Entity.WorkflowEntityStateName;

            Entity.WorkflowEntityStateName = nextStatus;
            UpdateSyncedData();

            bool result = Entity.Save();

            // The command is registered whatever Save returned, and the method returns Save's
            // result.
            CommandRegistrar.RegisterCommand(new PushRecordCommand(snapshotEntity, oldStatus, nextStatus), out commandId);
            return result;
        }

        protected void UpdateSyncedData()
        {
            // Data and SyncData are merged into the sync dictionary and RecordData is emptied;
            // each relationship of the record is then handled the same way and saved.
            Entity.SyncRecordData = DataEntityUtilities.MergeData(Entity, DataTarget.Data | DataTarget.SyncData);
            Entity.RecordData = new Dictionary<string, object>();

            IEnumerable<RelationshipEntity> relationships = RelationshipUtilities.GetAllRelationships<RecordEntity>(Entity.RecordId);
            foreach (RelationshipEntity relationship in relationships)
            {

                relationship.SyncRelationshipData = DataEntityUtilities.MergeData(relationship, DataTarget.Data | DataTarget.SyncData);
                relationship.RelationshipData = new Dictionary<string, object>();

                relationship.Save();
            }
        }

        protected override RecordEntity GetEntityByPrimaryKey(RecordEntity entity)
        {
            // Looks the record up by the current Entity's RecordId; the parameter is not used.
            return Repository.GetSingle<RecordEntity, int>(Entity.RecordId);
        }

        /// <summary>
        /// True if the record is dirty, or if any relationship or attachment rooted at it is dirty.
        /// </summary>
        public bool HasDataToSubmit()
        {
            if (Entity.Dirty)
            {
                return true;
            }

            string parentType = EntityParentUtilities.GetParentType<RecordEntity>();
            ICollection<RelationshipEntity> dirtyRelationships = Repository.GetCollection<RelationshipEntity>(new EntityPredicateExpression<RelationshipEntity>(
                r => r.RootParentId == Entity.RecordId && r.RootParentType == parentType && r.Dirty == true));
            ICollection<AttachmentEntity> dirtyAttachments = Repository.GetCollection<AttachmentEntity>(new EntityPredicateExpression<AttachmentEntity>(
                r => r.RootParentId == Entity.RecordId && r.RootParentType == parentType && r.Dirty == true));

            return dirtyRelationships.Count > 0 || dirtyAttachments.Count > 0;
        }

        public override void RefetchEntity()
        {
            // The record is refetched first, then every multi-relationship controller refetches
            // its own entities.
            Refetch();

            foreach (IMultiRelationshipController multiRelationship in MultiRelationshipControllers)
            {
                multiRelationship.RefetchEntities();
            }
        }
    }
}
