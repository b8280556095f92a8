/*
 * Stores an entity data response on the device as a record with its nested relationships and file
 * attachments. TryParseResponse opens a repository transaction, looks the record up by its sync
 * information, and then either creates it or merges the response into it; it commits and raises
 * RecordSynced on success and rolls back otherwise. Children are grouped by shape: plain data
 * fields, relationship entities and attachments. TryParseRelationshipResponses then recurses
 * through them, matching existing rows when updating and soft-removing rows the tracker reports as
 * unaltered. DetermineUpdateRule compares workflow state names to choose whether remote data is
 * merged, replaces local edits, or is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Tools;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Configuration.Workflows;
using PrineVan.Mobile.Hub.Orm.Entities.ValueProviders;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Hub.Api.Data.Parser
{
    public class EntityDataResponseParser : IResponseParser<EntityDataResponse>
    {
        /// <summary>
        /// Backing delegate for RecordSynced. It is invoked only from TryParseResponse, after the
        /// transaction has committed, with the record that was just added or updated.
        /// </summary>
        private EventHandler<RecordEntity> recordSyncedHandler;
        internal event EventHandler<RecordEntity> RecordSynced
        {
            add { recordSyncedHandler += value; }
            remove { recordSyncedHandler -= value; }
        }

        /// <summary>
        /// Gives access to form configuration, which EvaluateRecordTitle and
        /// EvaluateRecordPrimaryDate use to find the form field flagged as the record's title or
        /// date.
        /// </summary>
        protected IApplication Application { get; private set; }

        public EntityDataResponseParser(IApplication application)
        {
            Application = application;
        }

        /// <summary>
        /// Returns false without opening a transaction when the response, its Id or its EntityName
        /// is missing. Otherwise Add and Update throw InvalidOperationException on any failed save,
        /// including failures in nested children. The catch blocks below turn that into false, so a
        /// single rollback undoes the record together with every child written before the failure.
        /// </summary>
        public bool TryParseResponse(EntityDataResponse response)
        {
            bool success = false;

            if (response != null && response.Id != null && !string.IsNullOrEmpty(response.EntityName))
            {
                // The sync information is built from the response Id's string form. It is used
                // both to find an existing record and to stamp a new one.
                var info = RecordEntityUtilities.GetSyncInformation(response.Id.ToString());
                var additionalInfo = string.Format("SyncInfo:{0},EntityName:{1}", info, response.EntityName);

                Repository.BeginTransaction();

                RecordEntity record;
                // A lookup that fails, or that succeeds but yields no record, counts as "not on
                // the device" and takes the Add path.
                if (!TryGetRecord(info, response.EntityName, out record) || record == null)
                {
                    try
                    {
                        success = Add(info, response, out record);
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        ApplicationUsage.RecordError(ex, "Failed adding record from entity data", additionalInfo);
                    }
                }
                else
                {
                    try
                    {
                        success = Update(record, response);
                    }
                    catch (Exception ex)
                    {
                        success = false;
                        ApplicationUsage.RecordError(ex, "Failed updating record from entity data", additionalInfo);
                    }
                }


                // Update also returns true when DetermineUpdateRule chose KeepLocal and nothing
                // was written. The transaction is still committed in that case and RecordSynced
                // still fires for the unchanged record.
                if (success)
                {
                    Repository.CommitTransaction();

                    // The event is raised only after CommitTransaction, so handlers see committed
                    // data. A rolled-back parse raises nothing.
                    if (record != null && recordSyncedHandler != null)
                        recordSyncedHandler(this, record);
                }
                else
                    Repository.RollbackTransaction();
            }

            return success;
        }

        /// <summary>
        /// Walks one level of children under parentInfo and recurses through Add and Update into
        /// deeper levels. When checkForExisting is false, as on the Add path, every child is
        /// created new. When it is true, existing rows are looked up and merged, and rows the
        /// trackers report as unaltered get SyncActive cleared. The method returns false as soon as
        /// one child fails, and in that case no removals run for that level.
        /// </summary>
        protected virtual bool TryParseRelationshipResponses(EntityParentInformation parentInfo, IDictionary<string, IEnumerable<EntityDataResponse>> relationshipResponses, UpdateEntityRule updateRule = UpdateEntityRule.TakeRemote, bool checkForExisting = false, IWorkflowState workflowState = null, IWorkflowRelationship parentWorkflowRelationship = null)
        {
            // The tracker is built before any child is processed and is scoped to this parent.
            // Only existing relationships that get updated are passed to MarkUpdated; newly
            // created ones are not.
            var relationshipUpdateTracker = GetRelationshipUpdateTracker(parentInfo, updateRule);

            // This starts true and keeps the result of the last child handled. A null response, or
            // an Id that is not an integer, leaves the previous value and does not stop the loop.
            bool success = true;

            // WhereStoredAs keeps a whole entry once any one of its responses matches. The inner
            // loop therefore visits every response under that key.
            foreach (var relationship in WhereStoredAs(relationshipResponses, EntityDataRelationshipStorageType.RelationshipEntity))
            {
                // Nested levels resolve the workflow relationship from the parent's workflow
                // relationship. The top level resolves it from the record's workflow state. Both
                // stay null on the Add path.
                var workflowRelationship = parentWorkflowRelationship == null ? GetWorkflowRelationship(relationship.Key, workflowState) : GetWorkflowRelationship(relationship.Key, parentWorkflowRelationship);

                foreach (EntityDataResponse response in relationship.Value)
                {
                    int id;
                    // The Id must parse as an integer because relationship and attachment rows
                    // keep an int SyncId. For example, an Id of "42" becomes 42, while a
                    // non-numeric Id skips the response.
                    if (response != null && int.TryParse(response.Id.ToString(), out id) && parentInfo != null)
                    {
                        // A name such as "Forms/Answer" is reduced to "Answer" so it matches the
                        // stored RelationshipEntityName.
                        string entityName = ParseEntityName(response.EntityName);

                        RelationshipEntity existingRelationship = null;
                        if (!checkForExisting || !TryGetRelationship(id, workflowRelationship, parentInfo, relationship.Key, entityName, response, out existingRelationship) || existingRelationship == null)
                            success = Add(id, parentInfo, relationship.Key, response, EntityDataRelationshipStorageType.RelationshipEntity);
                        else
                        {
                            success = Update(existingRelationship, response, updateRule, workflowRelationship);
                            // Marking the row keeps it out of the unaltered set, so it is not
                            // soft-removed below.
                            relationshipUpdateTracker.MarkUpdated(existingRelationship);
                        }
                    }

                    if (!success)
                        return false;

                }
            }
            // Removal means clearing SyncActive and saving, not deleting. A failed removal is only
            // logged as a warning and does not fail the parse.
            foreach (RelationshipEntity unalteredRelationship in relationshipUpdateTracker.GetUnalteredEntities())
            {
                if (!Remove(unalteredRelationship))
                    ApplicationUsage.Warn("Unable to remove relationship", string.Format("RelationshipId:{0},EntityName:{1}", unalteredRelationship.RelationshipId, unalteredRelationship.RelationshipEntityName));
            }


            var attachmentUpdateTracker = GetAttachmentUpdateTracker(parentInfo, updateRule);

            foreach (var file in WhereStoredAs(relationshipResponses, EntityDataRelationshipStorageType.AttachmentEntity))
            {
                foreach (var response in file.Value)
                {
                    int id;
                    if (response != null && int.TryParse(response.Id.ToString(), out id) && parentInfo != null)
                    {
                        string entityName = ParseEntityName(response.EntityName);

                        string name = null;
                        // The attachment's "Name" field is read so that TryGetAttachment can match
                        // a locally created file that has no SyncId yet. The first "Name" key
                        // wins, and a value that is not a string gives null.
                        foreach (var field in response.Fields)
                        {
                            if (field.Key == "Name")
                            {
                                name = field.Value as string;
                                break;
                            }
                        }

                        AttachmentEntity existingAttachment = null;
                        if (!checkForExisting || !TryGetAttachment(id, name, workflowState, parentInfo, out existingAttachment) || existingAttachment == null)
                            success = Add(id, parentInfo, file.Key, response, EntityDataRelationshipStorageType.AttachmentEntity);
                        else
                        {
                            // An attachment matched by file name gets the server Id here, so later
                            // syncs match it by SyncId.
                            if (existingAttachment.SyncId == null)
                                existingAttachment.SyncId = id;

                            success = Update(existingAttachment, response, updateRule);
                            attachmentUpdateTracker.MarkUpdated(existingAttachment);
                        }
                    }

                    if (!success)
                        return false;

                }
            }
            // Attachments that the tracker reports as unaltered are soft-removed the same way as
            // relationships. Failures are only warned about.
            foreach (AttachmentEntity unalteredAttachment in attachmentUpdateTracker.GetUnalteredEntities())
            {
                if (!Remove(unalteredAttachment))
                    ApplicationUsage.Warn("Unable to remove attachment", string.Format("AttachmentId:{0},EntityName:{1}", unalteredAttachment.AttachmentId, unalteredAttachment.RelationshipEntityName));
            }


            return true;
        }

        /// <summary>
        /// Reads from record.MergeData(DataTarget.SyncData), so SyncRecordData must already be set.
        /// A form field flagged PrimaryTitle supplies the title directly as text. A form
        /// relationship flagged PrimaryTitle has its value resolved through the related entity's
        /// "Title" expression. A plain "Title" key is used only when no flagged container exists or
        /// its name is absent from the data. When no form is found, the result is null.
        /// </summary>
        protected virtual string EvaluateRecordTitle(RecordEntity record)
        {
            if (record == null)
                return null;

            IForm form = this.Application.Configuration.GetForm(record.WorkflowEntityName, record.WorkflowEntityStateName);
            if (form != null)
            {
                var primaryTitleContainer = form.GetContainerWithBooleanSetting("PrimaryTitle");
                var entityData = record.MergeData(DataTarget.SyncData);
                if (primaryTitleContainer != null && entityData != null && entityData.ContainsKey(primaryTitleContainer.Name))
                {
                    var value = entityData[primaryTitleContainer.Name];
                    if (primaryTitleContainer is IFormField)
                        return value == null ? null : value.ToString();
                    else if (primaryTitleContainer is IFormRelationship)
                        return EntityValuesProviderUtilities.GetExpressionValues<string>((primaryTitleContainer as IFormRelationship).Settings.EntityName, value, "Title");
                }
                else if (entityData != null && entityData.ContainsKey("Title"))
                    return entityData["Title"]?.ToString();
            }

            return null;
        }

        /// <summary>
        /// Works like EvaluateRecordTitle, using the container flagged "PrimaryDate" and the "Date"
        /// key as fallback. A flagged container that is not a form field yields null without
        /// falling back to "Date".
        /// </summary>
        protected virtual DateTime? EvaluateRecordPrimaryDate(RecordEntity record)
        {
            if (record == null)
                return null;

            IForm form = this.Application.Configuration.GetForm(record.WorkflowEntityName, record.WorkflowEntityStateName);
            if (form != null)
            {
                var primaryDateContainer = form.GetContainerWithBooleanSetting("PrimaryDate");
                var entityData = record.MergeData(DataTarget.SyncData);
                if (primaryDateContainer != null && entityData != null && entityData.ContainsKey(primaryDateContainer.Name))
                {
                    var value = entityData[primaryDateContainer.Name];
                    if (primaryDateContainer is IFormField)
                        return value.ToDateTime();
                }
                else if (entityData != null && entityData.ContainsKey("Date"))
                    return entityData["Date"].ToDateTime();
            }

            return null;
        }

        /// <summary>
        /// Needs no form. It reads only the "Number" key from the merged sync data and returns null
        /// when that key is absent.
        /// </summary>
        protected virtual string EvaluateRecordNumber(RecordEntity record)
        {
            if (record != null)
            {
                var entityData = record.MergeData(DataTarget.SyncData);
                if (entityData != null && entityData.ContainsKey("Number"))
                    return entityData["Number"]?.ToString();
            }

            return null;
        }

        /// <summary>
        /// Starts from response.Fields itself when present, so the returned dictionary is the
        /// response's own Fields and gains the relationship keys added here. Only relationships
        /// stored as data fields are folded in. If every response under a key has EntityName
        /// "Person", only the first Id is stored. Any other mix stores an array of all Ids; for
        /// example, "Site","Site","Asset" gives three Ids. A key that already exists in Fields
        /// makes Add throw.
        /// </summary>
        protected virtual IDictionary<string, object> GetEntityData(EntityDataResponse response)
        {
            IDictionary<string, object> data = response.Fields ?? new Dictionary<string, object>();

            foreach (var rel in WhereStoredAs(response.Relationships, EntityDataRelationshipStorageType.DataField))
            {
                string entityType;
                if (TryGetUniqueEntityType(rel.Value, out entityType) && entityType != null && entityType == "Person")
                    data.Add(rel.Key, rel.Value.Select(r => r.Id).FirstOrDefault());
                else
                    data.Add(rel.Key, rel.Value.Select(r => r.Id).ToArray());
            }

            return data;
        }



        /// <summary>
        /// Classifies child responses by shape. A DataField response has neither fields nor
        /// relationships, so only its Id is kept in the parent's data. A RelationshipEntity
        /// response is any non-"File" response with content. An AttachmentEntity response is a
        /// "File" response that has fields.
        /// </summary>
        protected enum EntityDataRelationshipStorageType
        {
            DataField = 0,
            RelationshipEntity = 1,
            AttachmentEntity = 2
        }

        /// <summary>
        /// Returns a new dictionary and never returns null. A null input gives an empty result, and
        /// entries whose list is null are dropped.
        /// </summary>
        private static IDictionary<string, IEnumerable<EntityDataResponse>> WhereStoredAs(IDictionary<string, IEnumerable<EntityDataResponse>> relationships, EntityDataRelationshipStorageType type)
        {
            var results = new Dictionary<string, IEnumerable<EntityDataResponse>>();
            if (relationships != null)
            {
                foreach (var item in relationships)
                {
                    if (item.Value != null && WhereStoredAs(item.Value, type).Any())
                        results.Add(item.Key, item.Value);
                }
            }

            return results;
        }

        private static IEnumerable<EntityDataResponse> WhereStoredAs(IEnumerable<EntityDataResponse> responses, EntityDataRelationshipStorageType type)
        {
            switch (type)
            {
                case EntityDataRelationshipStorageType.DataField:
                    // A bare reference, with only an Id and a name, is stored as a value in the
                    // parent's data rather than as its own row.
                    return responses.Where(r => r != null && r.Relationships == null && r.Fields == null);
                case EntityDataRelationshipStorageType.RelationshipEntity:
                    // "File" responses are excluded here, even when they have relationships, so
                    // they are never also stored as relationship entities.
                    return responses.Where(r => r != null && r.EntityName != "File" && (r.Relationships != null || r.Fields != null));
                case EntityDataRelationshipStorageType.AttachmentEntity:
                    return responses.Where(r => r != null && r.EntityName == "File" && r.Fields != null);

                default:
                    return Enumerable.Empty<EntityDataResponse>();
            }
        }

        /// <summary>
        /// Succeeds only when exactly one distinct non-empty EntityName exists across the
        /// responses. Responses with an empty name are ignored, so a "Person" response together
        /// with an unnamed one still counts as "Person".
        /// </summary>
        private static bool TryGetUniqueEntityType(IEnumerable<EntityDataResponse> responses, out string entityType)
        {
            if (responses == null)
            {
                entityType = null;
                return false;
            }

            var types = GetEntityTypes(responses);
            if (types != null && types.Count() == 1)
            {
                entityType = types.FirstOrDefault();
                return true;
            }

            entityType = null;
            return false;
        }

        private static IEnumerable<string> GetEntityTypes(IEnumerable<EntityDataResponse> responses)
        {
            if (responses == null)
                return Enumerable.Empty<string>();

            return responses.Where(r => !string.IsNullOrEmpty(r.EntityName)).Select(r => r.EntityName).Distinct();
        }

        /// <summary>
        /// Keeps the text after the last '/'. For example, "a/b/Answer" becomes "Answer" and "x/"
        /// becomes an empty string. Names without a slash, and null, are returned unchanged.
        /// </summary>
        private static string ParseEntityName(string fullEntityName)
        {
            if (fullEntityName != null && fullEntityName.Contains("/"))
                return fullEntityName.Substring(fullEntityName.LastIndexOf('/') + 1);

            return fullEntityName;
        }



        /// <summary>
        /// Creates the record first because its RecordId becomes the parent of its children.
        /// Children are then parsed with the default TakeRemote rule and no existing-row lookup.
        /// Failures throw, and TryParseResponse turns the exception into a rollback.
        /// </summary>
        protected virtual bool Add(IRecordSyncInformation syncInfo, EntityDataResponse response, out RecordEntity record)
        {
            // Save the record
            if (!TryCreateRecord(syncInfo, response, out record) || record == null)
                throw new InvalidOperationException(string.Format("Could not create record {0}", syncInfo));


            // Save the record's children
            var recordRelationshipParentInfo = EntityParentUtilities.CreateParentInformation(EntityParentUtilities.GetParentType<RecordEntity>(), record.RecordId);
            if (!TryParseRelationshipResponses(recordRelationshipParentInfo, response.Relationships))
                throw new InvalidOperationException(string.Format("Could not create relationships for record {0}", syncInfo));


            return true;
        }

        /// <summary>
        /// Relationship rows become parents for their own nested responses and carry the root
        /// parent down unchanged. Attachments have no nested parse, so their parent info stays null
        /// and the recursion below is skipped. An unexpected storage type returns false, which
        /// stops the caller's loop.
        /// </summary>
        protected virtual bool Add(int syncId, EntityParentInformation parentInfo, string relationshipName, EntityDataResponse response, EntityDataRelationshipStorageType storageType)
        {
            EntityParentInformation relationshipRelationshipParentInfo = null;
            switch (storageType)
            {
                case EntityDataRelationshipStorageType.RelationshipEntity:
                    RelationshipEntity relationship;
                    if (!TryCreateRelationship(syncId, parentInfo, relationshipName, response, out relationship) || relationship == null)
                        throw new InvalidOperationException(string.Format("Could not create relationship {0}", syncId));

                    relationshipRelationshipParentInfo = EntityParentUtilities.CreateParentInformation(EntityParentUtilities.GetParentType<RelationshipEntity>(), relationship.RelationshipId, parentInfo.RootParentType, parentInfo.RootParentId);
                    break;

                case EntityDataRelationshipStorageType.AttachmentEntity:
                    AttachmentEntity attachment;
                    if (!TryCreateAttachment(syncId, parentInfo, response, out attachment) || attachment == null)
                        throw new InvalidOperationException(string.Format("Could not create attachment {0}", syncId));
                    break;

                default:
                    return false;
            }

            if (relationshipRelationshipParentInfo != null && !TryParseRelationshipResponses(relationshipRelationshipParentInfo, response.Relationships))
                throw new InvalidOperationException(string.Format("Could not create relationships for {0} {1}", relationshipName, syncId));

            return true;
        }

        protected virtual bool TryCreateRecord(IRecordSyncInformation syncInfo, EntityDataResponse response, out RecordEntity record)
        {
            // Local RecordData and EditRecordData start empty, while the server copy lives in the
            // Sync* properties. The workflow state is set from the response twice: once as the
            // working state and once as the synced state. DetermineUpdateRule compares these two
            // later.
            record = new RecordEntity
            {
                WorkflowEntityName = response.EntityName,
                WorkflowEntityStateName = response.StateName,

                SyncId = syncInfo.GetSyncId(),
                RawSyncInformation = syncInfo.GetRawSyncInformation(),
                SyncWorkflowEntityStateName = response.StateName,
                SyncVersion = response.Version,

                RecordData = new Dictionary<string, object>(),
                EditRecordData = new Dictionary<string, object>(),

                Active = true,
                SyncActive = true,
            };

            // SyncRecordData has to be set before the three evaluations, because each of them
            // reads merged sync data.
            record.SyncRecordData = GetEntityData(response);
            record.Title = EvaluateRecordTitle(record);
            record.PrimaryDate = EvaluateRecordPrimaryDate(record);
            record.SyncNumber = EvaluateRecordNumber(record);

            return record.Save();
        }

        protected virtual bool TryCreateRelationship(int syncId, EntityParentInformation parentInfo, string relationshipName, EntityDataResponse response, out RelationshipEntity relationship)
        {
            // The new row copies both the direct parent and the root parent, so nested
            // relationships stay scoped to their top-level record.
            relationship = new RelationshipEntity
            {
                SyncId = syncId,

                ParentId = parentInfo.ParentId,
                ParentType = parentInfo.ParentType,

                RootParentId = parentInfo.RootParentId,
                RootParentType = parentInfo.RootParentType,

                RelationshipName = relationshipName,
                RelationshipEntityName = ParseEntityName(response.EntityName),
                SyncStateName = response.StateName,

                RelationshipData = new Dictionary<string, object>(),
                EditRelationshipData = new Dictionary<string, object>(),

                SyncActive = true,
                Active = true,
                Valid = true,
            };

            relationship.SyncRelationshipData = GetEntityData(response);

            return relationship.Save();
        }

        protected virtual bool TryCreateAttachment(int syncId, EntityParentInformation parentInfo, EntityDataResponse response, out AttachmentEntity attachment)
        {
            // AttachmentType is always "Image" here, whatever the response holds.
            attachment = new AttachmentEntity
            {
                SyncId = syncId,

                ParentId = parentInfo.ParentId,
                ParentType = parentInfo.ParentType,

                RootParentId = parentInfo.RootParentId,
                RootParentType = parentInfo.RootParentType,

                RelationshipEntityName = ParseEntityName(response.EntityName),
                AttachmentType = "Image",

                SyncActive = true,
                Active = true,
            };

            var attachmentProperties = GetEntityData(response);
            if (attachmentProperties != null)
            {
                if (attachmentProperties.ContainsKey("Name"))
                    attachment.FileName = attachmentProperties["Name"].ToString();

                if (attachmentProperties.ContainsKey("Description"))
                    attachment.Description = attachmentProperties["Description"].ToString();
            }

            return attachment.Save();
        }

        protected virtual bool TryGetRecord(IRecordSyncInformation syncInfo, string entityName, out RecordEntity record)
        {
            // Matches by entity name together with the raw sync information, which is the same
            // string stamped on records in TryCreateRecord.
            return new SyncedRecordEntityProvider().TryGetRecord(entityName, syncInfo.GetRawSyncInformation(), out record);
        }

        /// <summary>
        /// Tries three matches in order. First it looks for the same SyncId in the same parent slot
        /// among rows whose SyncActive is not false. Then, when the workflow relationship's Maximum
        /// evaluates to 1, it looks for an unsynced but active row in that slot, so a single-valued
        /// child created on the device is adopted. Last, for "Answer" responses with a numeric
        /// QuestionId, it asks AnswerUtilities.
        /// </summary>
        protected virtual bool TryGetRelationship(int syncId, IWorkflowRelationship workflowRelationship, EntityParentInformation parentInfo, string name, string entityName, EntityDataResponse response, out RelationshipEntity relationship)
        {
            var values = Repository.GetSingle<RelationshipEntity>(new EntityPredicateExpression<RelationshipEntity>(r => r.SyncId == syncId),
                                                                new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipName == name),
                                                                new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipEntityName == entityName),
                                                                new EntityPredicateExpression<RelationshipEntity>(r => r.ParentType == parentInfo.ParentType),
                                                                new EntityPredicateExpression<RelationshipEntity>(r => r.ParentId == parentInfo.ParentId),
                                                                new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentType == parentInfo.RootParentType),
                                                                new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentId == parentInfo.RootParentId),
                                                                new EntityPredicateExpression<RelationshipEntity>(r => r.SyncActive != false)
                                                                    );

            relationship = values;

            // A null Maximum makes the comparison null == 1, which is false, so unbounded
            // relationships never adopt unsynced rows.
            if (relationship == null && workflowRelationship != null && (workflowRelationship.Maximum == null ? null : workflowRelationship.Maximum.Evaluate(null)) == 1)
                relationship = Repository.GetSingle<RelationshipEntity>(new EntityPredicateExpression<RelationshipEntity>(r => r.SyncId == null),
                                                        new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipName == name),
                                                        new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipEntityName == entityName),
                                                        new EntityPredicateExpression<RelationshipEntity>(r => r.ParentType == parentInfo.ParentType),
                                                        new EntityPredicateExpression<RelationshipEntity>(r => r.ParentId == parentInfo.ParentId),
                                                        new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentType == parentInfo.RootParentType),
                                                        new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentId == parentInfo.RootParentId),
                                                        new EntityPredicateExpression<RelationshipEntity>(r => r.Active == true)
                                                    );

            if (relationship == null && entityName == "Answer" && response != null && response.Fields.ContainsKey("QuestionId"))
            {
                int qId;
                if (int.TryParse(response.Fields["QuestionId"].ToString(), out qId))
                    relationship = AnswerUtilities.GetRelationshipForQuestion(parentInfo, name, entityName, qId);
            }

            return relationship != null;
        }

        protected virtual bool TryGetAttachment(int syncId, string attachmentName, IWorkflowState workflowState, EntityParentInformation parentInfo, out AttachmentEntity attachment)
        {
            // Within the parent scope, this matches the server's SyncId, or an attachment not yet
            // synced whose file name equals the response's "Name". The caller then assigns the
            // SyncId to that unsynced match.
            var values = Repository.GetSingle<AttachmentEntity>(new EntityPredicateExpression<AttachmentEntity>(a => a.SyncId == syncId || (a.SyncId == null && a.FileName == attachmentName)),
                                                                new EntityPredicateExpression<AttachmentEntity>(a => a.ParentType == parentInfo.ParentType),
                                                                new EntityPredicateExpression<AttachmentEntity>(a => a.ParentId == parentInfo.ParentId),
                                                                new EntityPredicateExpression<AttachmentEntity>(a => a.RootParentType == parentInfo.RootParentType),
                                                                new EntityPredicateExpression<AttachmentEntity>(a => a.RootParentId == parentInfo.RootParentId)
                                                               );

            attachment = values;

            return attachment != null;
        }

        /// <summary>
        /// The predicates limit tracking to one parent's relationships. Under TakeRemote, only rows
        /// still marked SyncActive are candidates for removal. Under
        /// TakeRemoteAndDisregardLocalChanges, inactive rows are included too. Any other rule adds
        /// no extra filter.
        /// </summary>
        protected virtual IEntityUpdateTracker<RelationshipEntity> GetRelationshipUpdateTracker(EntityParentInformation parentInfo, UpdateEntityRule updateRule)
        {
            var entityPredicates = new List<IEntityPredicateExpression>();
            entityPredicates.Add(new EntityPredicateExpression<RelationshipEntity>(r => r.ParentType == parentInfo.ParentType));
            entityPredicates.Add(new EntityPredicateExpression<RelationshipEntity>(r => r.ParentId == parentInfo.ParentId));
            entityPredicates.Add(new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentType == parentInfo.RootParentType));
            entityPredicates.Add(new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentId == parentInfo.RootParentId));

            switch (updateRule)
            {
                case UpdateEntityRule.TakeRemote:
                    entityPredicates.Add(new EntityPredicateExpression<RelationshipEntity>(r => r.SyncActive == true));
                    break;
                case UpdateEntityRule.TakeRemoteAndDisregardLocalChanges:
                    break;
            }

            return new EntityUpdateTracker<RelationshipEntity>(entityPredicates.ToArray());
        }

        /// <summary>
        /// Uses the same scoping and rule-dependent SyncActive filter as
        /// GetRelationshipUpdateTracker, applied to attachments.
        /// </summary>
        protected virtual IEntityUpdateTracker<AttachmentEntity> GetAttachmentUpdateTracker(EntityParentInformation parentInfo, UpdateEntityRule updateRule)
        {
            var entityPredicates = new List<IEntityPredicateExpression>();
            entityPredicates.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.ParentType == parentInfo.ParentType));
            entityPredicates.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.ParentId == parentInfo.ParentId));
            entityPredicates.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.RootParentType == parentInfo.RootParentType));
            entityPredicates.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.RootParentId == parentInfo.RootParentId));

            switch (updateRule)
            {
                case UpdateEntityRule.TakeRemote:
                    entityPredicates.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.SyncActive == true));
                    break;
                case UpdateEntityRule.TakeRemoteAndDisregardLocalChanges:
                    break;
            }

            return new EntityUpdateTracker<AttachmentEntity>(entityPredicates.ToArray());
        }



        /// <summary>
        /// Returns null when the state has no relationships or none with that name.
        /// TryGetRelationship then skips the single-valued adoption step.
        /// </summary>
        protected virtual IWorkflowRelationship GetWorkflowRelationship(string name, IWorkflowState workflowState)
        {
            if (workflowState == null || workflowState.Relationships == null || !workflowState.Relationships.Any())
                return null;

            return workflowState.Relationships.FirstOrDefault(r => r.Name == name);
        }

        /// <summary>
        /// Used for nested levels, where child workflow relationships hang off the parent workflow
        /// relationship instead of the state.
        /// </summary>
        protected virtual IWorkflowRelationship GetWorkflowRelationship(string name, IWorkflowRelationship parentWorkflowRelationship)
        {
            if (parentWorkflowRelationship == null || parentWorkflowRelationship.Relationships == null || !parentWorkflowRelationship.Relationships.Any())
                return null;

            return parentWorkflowRelationship.Relationships.FirstOrDefault(r => r.Name == name);
        }



        /// <summary>
        /// A soft removal. The row stays stored with SyncActive false, and TryGetRelationship then
        /// ignores it when matching by SyncId.
        /// </summary>
        protected virtual bool Remove(RelationshipEntity relationship)
        {
            relationship.SyncActive = false;

            return relationship.Save();
        }

        protected virtual bool Remove(AttachmentEntity attachment)
        {
            attachment.SyncActive = false;

            return attachment.Save();
        }



        /// <summary>
        /// Returns true without writing anything under KeepLocal. Otherwise the record is merged
        /// first, so its WorkflowEntityStateName already holds the response's state. The workflow
        /// state used for its children is then looked up from that new state name. Children are
        /// matched against existing rows, and the chosen rule is passed down to every level.
        /// </summary>
        protected virtual bool Update(RecordEntity record, EntityDataResponse response)
        {
            // Record needs to be updated. Merge it with what the device already has
            var determinedUpdateRule = DetermineUpdateRule(record, response);
            if (determinedUpdateRule == UpdateEntityRule.KeepLocal)
                return true;

            // Update the record
            if (!TryUpdateRecord(record, response, determinedUpdateRule) || record == null)
                throw new InvalidOperationException(string.Format("Could not update record {0}", record.SyncId));


            // Update the record's children
            var recordRelationshipParentInfo = EntityParentUtilities.CreateParentInformation(EntityParentUtilities.GetParentType<RecordEntity>(), record.RecordId);
            var workflowState = WorkflowEntityUtilities.GetStateByName(WorkflowEntityUtilities.GetEntityByName(record.WorkflowEntityName), record.WorkflowEntityStateName);
            if (!TryParseRelationshipResponses(recordRelationshipParentInfo, response.Relationships, updateRule: determinedUpdateRule, checkForExisting: true, workflowState: workflowState))
                throw new InvalidOperationException(string.Format("Could not update relationships for record {0}", record.SyncId));

            return true;
        }

        /// <summary>
        /// Passes its own workflow relationship down, so grandchildren are resolved from it rather
        /// than from the record's state.
        /// </summary>
        protected virtual bool Update(RelationshipEntity relationship, EntityDataResponse response, UpdateEntityRule updateRule, IWorkflowRelationship workflowRelationship)
        {
            // Update the relationship
            if (!TryUpdateRelationship(relationship, response, updateRule))
                throw new InvalidOperationException(string.Format("Could not update relationship {0}", relationship.SyncId));


            // Update the relationship's children
            var relationshipRelationshipParentInfo = EntityParentUtilities.CreateParentInformation(EntityParentUtilities.GetParentType<RelationshipEntity>(), relationship.RelationshipId, relationship.RootParentType, relationship.RootParentId);
            if (!TryParseRelationshipResponses(relationshipRelationshipParentInfo, response.Relationships, updateRule: updateRule, checkForExisting: true, parentWorkflowRelationship: workflowRelationship))
                throw new InvalidOperationException(string.Format("Could not create relationships for {0} {1}", relationship.RelationshipName, relationship.SyncId));

            return true;
        }

        protected virtual bool Update(AttachmentEntity attachment, EntityDataResponse response, UpdateEntityRule updateRule)
        {
            // Update the attachment
            if (!TryUpdateAttachment(attachment, response, updateRule))
                throw new InvalidOperationException(string.Format("Could not update attachment {0}", attachment.SyncId));

            return true;
        }



        /// <summary>
        /// Replaces the server copy and moves both the working and the synced state names to the
        /// response's state. TakeRemoteAndDisregardLocalChanges also clears local and edited data,
        /// leaving only sync data. The title and date are recomputed, and a response without
        /// "Number" keeps the previous SyncNumber.
        /// </summary>
        protected virtual bool TryUpdateRecord(RecordEntity record, EntityDataResponse response, UpdateEntityRule updateRule)
        {
            record.SyncVersion = response.Version;
            record.SyncActive = true;
            record.SyncWorkflowEntityStateName = record.WorkflowEntityStateName = response.StateName;
            record.SyncRecordData = GetEntityData(response);

            if (updateRule == UpdateEntityRule.TakeRemoteAndDisregardLocalChanges)
            {
                record.RecordData = new Dictionary<string, object>();
                record.EditRecordData = new Dictionary<string, object>();
            }

            record.Title = EvaluateRecordTitle(record);
            record.PrimaryDate = EvaluateRecordPrimaryDate(record);
            record.SyncNumber = EvaluateRecordNumber(record) ?? record.SyncNumber;

            return record.Save();
        }

        /// <summary>
        /// Gives an adopted row that was created locally the server Id, so the next sync matches it
        /// by SyncId. Under TakeRemoteAndDisregardLocalChanges, local data and edits are dropped
        /// and the row is made active again.
        /// </summary>
        protected virtual bool TryUpdateRelationship(RelationshipEntity relationship, EntityDataResponse response, UpdateEntityRule updateRule)
        {
            relationship.SyncRelationshipData = GetEntityData(response);
            relationship.SyncActive = true;
            relationship.SyncStateName = response.StateName;

            int id;
            if (!relationship.SyncId.HasValue && response != null && int.TryParse(response.Id.ToString(), out id))
                relationship.SyncId = id;

            if (updateRule == UpdateEntityRule.TakeRemoteAndDisregardLocalChanges)
            {
                relationship.RelationshipData = new Dictionary<string, object>();
                relationship.Active = true;
                relationship.EditRelationshipData = new Dictionary<string, object>();
                relationship.EditActive = null;
            }

            return relationship.Save();
        }

        /// <summary>
        /// Only the sync and activity flags change. The file name and description set at creation
        /// are not refreshed from the response.
        /// </summary>
        protected virtual bool TryUpdateAttachment(AttachmentEntity attachment, EntityDataResponse response, UpdateEntityRule updateRule)
        {
            attachment.SyncActive = true;

            if (updateRule == UpdateEntityRule.TakeRemoteAndDisregardLocalChanges)
            {
                attachment.Active = true;
                attachment.EditActive = null;
            }

            return attachment.Save();
        }



        /// <summary>
        /// Chosen per record by DetermineUpdateRule and passed down to every child level. KeepLocal
        /// stops the update before anything is written.
        /// </summary>
        protected enum UpdateEntityRule
        {
            KeepLocal = 0,
            TakeRemote = 1,
            TakeRemoteAndDisregardLocalChanges = 2
        }

        /// <summary>
        /// The first check uses ordinal equality. For example, with local "Open", synced "Open" and
        /// response "Open", the rule is TakeRemote. With local "Open", synced "open" and response
        /// "Closed", local equals synced ignoring case and the response differs, so the rule is
        /// TakeRemoteAndDisregardLocalChanges. With local "Closed", synced "Open" and response
        /// "Open", both checks fail and the rule is KeepLocal.
        /// </summary>
        protected virtual UpdateEntityRule DetermineUpdateRule(RecordEntity record, EntityDataResponse response)
        {
            if (record.WorkflowEntityStateName == response.StateName && record.SyncWorkflowEntityStateName == response.StateName)
                return UpdateEntityRule.TakeRemote;

            // A response of "OPEN" against local and synced "Open" also lands here, because the
            // second comparison with the response is ordinal.
            if (record.WorkflowEntityStateName.Equals(record.SyncWorkflowEntityStateName, StringComparison.CurrentCultureIgnoreCase) && response.StateName != record.SyncWorkflowEntityStateName)
                return UpdateEntityRule.TakeRemoteAndDisregardLocalChanges;

            return UpdateEntityRule.KeepLocal;
        }
    }
}
