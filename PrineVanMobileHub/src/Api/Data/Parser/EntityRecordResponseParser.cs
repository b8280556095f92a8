/*
 * Applies a server's sync result for one locally stored record to that record and then to its
 * child relationships and attachments. TryParseResponse turns the response's RecordIdentifier into
 * an int, loads the RecordEntity from the Repository and picks a handler by Result. The Added and
 * Updated handlers copy sync data onto the record and save it. They then group the record's
 * relationships and attachments and match each key of the nested Responses to one of those groups.
 * Relationship responses recurse into their own children in the same way, while attachment
 * responses end the walk. The returned bool comes from the last nested group handled, or true when
 * none matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.RecordSyncInformation;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.DataConversion;

namespace PrineVan.Mobile.Hub.Api.Data.Parser
{
    public class EntityRecordResponseParser : IResponseParser<EntityRecordResponse>
    {
        public EntityRecordResponseParser()
        {
        }

        /// <summary>
        /// Returns false when the response is null, when RecordIdentifier is not a valid int (for
        /// example "abc"), when no local record has that id, or when Result is None or not listed;
        /// otherwise it returns the chosen handler's result.
        /// </summary>
        public bool TryParseResponse(EntityRecordResponse response)
        {
            int recordId;

            if (response == null || !Int32.TryParse(response.RecordIdentifier, out recordId))
                return false;

            var record = Repository.GetSingle<RecordEntity, int>(recordId);

            if (record == null)
                return false;

            switch (response.Result) 
            {
                case RecordResult.Added:
                    return ParseAddedResponse(response, record);
                case RecordResult.Failed:
					return ParseFailedResponse(response, record);
                case RecordResult.Removed:
                    return ParseRemovedResponse(response, record);
                case RecordResult.Updated:
                    return ParseUpdatedResponse(response, record);
                // Ignored goes through the same handler as Updated, so the record still gets the
                // new version and state name.
                case RecordResult.Ignored:
                    return ParseUpdatedResponse(response, record);
                case RecordResult.None:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets SyncId from EntityIdentifier unconditionally and marks the record active. It saves
        /// the record before reading its children, so the nested results are applied after the
        /// parent's sync fields are stored.
        /// </summary>
        protected virtual bool ParseAddedResponse(EntityRecordResponse response, RecordEntity entity)
        {
            bool result = true;

            entity.SyncId = response.EntityIdentifier.ToInteger();
            entity.SyncActive = true;
            entity.SyncVersion = response.Version;
            entity.SyncWorkflowEntityStateName = response.StateName;

            entity.Save();

            // The group key is RelationshipName, or RelationshipEntityName when the name is null;
            // a relationship with no name and entity name "Contact" lands in group "Contact".
            var relationshipGroups = RelationshipUtilities.GetRelationships<RecordEntity>(entity.RecordId, true)
                .GroupBy(r => r.RelationshipName != null ? r.RelationshipName : r.RelationshipEntityName)
                .ToDictionary(g => g.Key, g => g.ToList());

            var attachmentGroups = AttachmentEntityUtilities.GetAttachments<RecordEntity>(entity.RecordId, true)
                .GroupBy(a => a.RelationshipEntityName)
                .ToDictionary(g => g.Key, g => g.ToList());

            // Each nested key is checked against relationship groups first, so a name shared with
            // an attachment group is never sent to attachments; keys matching neither are skipped.
            // Result is overwritten per matched key, not combined.
            if (response.Responses != null)
            {
                foreach (var kvp in response.Responses)
                {
                    if (relationshipGroups.ContainsKey(kvp.Key))
                    {
                        result = ParseRelationshipResponses(kvp.Value, relationshipGroups[kvp.Key]);
                    }
                    else if (attachmentGroups.ContainsKey(kvp.Key))
                    {
                        result = ParseAttachmentResponses(kvp.Value, attachmentGroups[kvp.Key]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Records the failure on the entity and reports false without saving any sync fields.
        /// </summary>
        protected virtual bool ParseFailedResponse(EntityRecordResponse response, RecordEntity entity)
        {
			entity.LogSyncFailure();

            return false;
        }

        /// <summary>
        /// Only the version is stored; SyncActive, SyncId and the children are left as they were.
        /// </summary>
        protected virtual bool ParseRemovedResponse(EntityRecordResponse response, RecordEntity entity)
        {
            entity.SyncVersion = response.Version;
            entity.Save();
            return true;
        }

        /// <summary>
        /// Unlike the Added handler, this keeps an existing SyncId and does not change SyncActive.
        /// </summary>
        protected virtual bool ParseUpdatedResponse(EntityRecordResponse response, RecordEntity entity)
        {
            bool result = true;
            int tempSyncId;

            // SyncId is filled in only when the record has none and the identifier parses: null
            // with identifier 42 becomes 42, while an existing 7 stays 7.
            if (entity.SyncId == null && response.EntityIdentifier != null && Int32.TryParse(response.EntityIdentifier.ToString(), out tempSyncId))
                entity.SyncId = tempSyncId;

            entity.SyncVersion = response.Version;
            entity.SyncWorkflowEntityStateName = response.StateName;

            entity.Save();

            var relationshipGroups = RelationshipUtilities.GetRelationships<RecordEntity>(entity.RecordId, true)
                .GroupBy(r => r.RelationshipName != null ? r.RelationshipName : r.RelationshipEntityName)
                .ToDictionary(g => g.Key, g => g.ToList());

            var attachmentGroups = AttachmentEntityUtilities.GetAttachments<RecordEntity>(entity.RecordId, true)
                .GroupBy(a => a.RelationshipEntityName)
                .ToDictionary(g => g.Key, g => g.ToList());

            if (response.Responses != null)
            {
                foreach (var kvp in response.Responses)
                {
                    if (relationshipGroups.ContainsKey(kvp.Key))
                    {
                        result = ParseRelationshipResponses(kvp.Value, relationshipGroups[kvp.Key]);
                    }
                    else if (attachmentGroups.ContainsKey(kvp.Key))
                    {
                        result = ParseAttachmentResponses(kvp.Value, attachmentGroups[kvp.Key]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Matches each response to a relationship by comparing the string form of RelationshipId
        /// with RecordIdentifier; responses with no match are skipped.
        /// </summary>
        protected bool ParseRelationshipResponses(IEnumerable<EntityRecordResponse> responses, IEnumerable<RelationshipEntity> relationships)
        {
            bool result = true;

            foreach (var response in responses)
            {
                // This is a plain string comparison, so id 15 matches "15" but not "015".
                var relationship = relationships.FirstOrDefault(r => r.RelationshipId.ToString() == response.RecordIdentifier);

                if (relationship != null)
                {
                    bool saveChanges = false;
                    bool setSyncId = false;

                    // Updated, Failed and None set no flags and save nothing here, yet the
                    // relationship's nested children below are still processed.
                    switch (response.Result)
                    {
                        case RecordResult.Added:
                            setSyncId = true;
                            saveChanges = true;
                            relationship.SyncActive = true;
                            break;
                        case RecordResult.Removed:
                            setSyncId = true;
                            saveChanges = true;
                            relationship.SyncActive = false;
                            break;
                        // Ignored marks the result false and skips this response; later
                        // responses in this group are still processed.
                        case RecordResult.Ignored:
                            result = false;
                            continue;
                    }

                    if (setSyncId)
                        relationship.SyncId = response.EntityIdentifier.ToInteger();

                    if (saveChanges)
                        relationship.Save();

                    // Recurses into this relationship's own children, with RelationshipEntity as
                    // the owner type and the same grouping keys as the record-level handlers.
                    var relationshipGroups = RelationshipUtilities.GetRelationships<RelationshipEntity>(relationship.RelationshipId, true)
                        .GroupBy(r => r.RelationshipName != null ? r.RelationshipName : r.RelationshipEntityName)
                        .ToDictionary(g => g.Key, g => g.ToList());

                    var attachmentGroups = AttachmentEntityUtilities.GetAttachments<RelationshipEntity>(relationship.RelationshipId, true)
                        .GroupBy(a => a.RelationshipEntityName)
                        .ToDictionary(g => g.Key, g => g.ToList());

                    // Each recursive call overwrites result, so a false set by an Ignored response
                    // earlier in this loop can be replaced by a later nested result.
                    if (response.Responses != null)
                    {
                        foreach (var kvp in response.Responses)
                        {
                            if (relationshipGroups.ContainsKey(kvp.Key))
                            {
                                result = ParseRelationshipResponses(kvp.Value, relationshipGroups[kvp.Key]);
                            }
                            else if (attachmentGroups.ContainsKey(kvp.Key))
                            {
                                result = ParseAttachmentResponses(kvp.Value, attachmentGroups[kvp.Key]);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Attachments have no children here, so each match ends the walk for that response.
        /// </summary>
        protected bool ParseAttachmentResponses(IEnumerable<EntityRecordResponse> responses, IEnumerable<AttachmentEntity> attachments)
        {
            bool result = true;

            foreach (var response in responses)
            {
                // Matches on the string form of AttachmentId, in the same way relationships match
                // on RelationshipId.
                var attachment = attachments.FirstOrDefault(r => r.AttachmentId.ToString() == response.RecordIdentifier);

                if (attachment != null)
                {
                    bool saveChanges = false;
                    bool setSyncId = false;

                    // Results other than Added, Removed and Ignored leave the attachment unchanged
                    // and unsaved.
                    switch (response.Result)
                    {
                        case RecordResult.Added:
                            setSyncId = true;
                            saveChanges = true;
                            attachment.SyncActive = true;
                            break;
                        case RecordResult.Removed:
                            setSyncId = true;
                            saveChanges = true;
                            attachment.SyncActive = false;
                            break;
                        // As with relationships, Ignored reports failure and skips this
                        // response; the remaining attachment responses are still processed.
                        case RecordResult.Ignored:
                            result = false;
                            continue;
                    }

                    if (setSyncId)
                        attachment.SyncId = response.EntityIdentifier.ToInteger();

                    if (saveChanges)
                        attachment.Save();
                }
            }

            return result;
        }
    }
}
