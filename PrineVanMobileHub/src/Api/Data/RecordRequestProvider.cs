/*
 * Builds the RecordRequest trees that carry local records, their relationships and their
 * attachments to the hub, and later refreshes those trees against the local database before they
 * are posted. CreateRecordRequest produces a record request whose Records dictionary maps each
 * relationship group name to child requests built recursively from RelationshipEntity rows.
 * CreateRecordRequestForAttachment wraps one file in a chain of parent Update requests that climbs
 * to the owning record. UpdateRecordRequest and CompleteRecordRequest take an already built
 * request, fill in operations and lookups that were unknown when it was built, append Remove
 * requests for deleted attachments, and drop child requests whose operation ends up null. Lookups
 * identify the remote copy: an Id entry holding the sync id once an entity has synced, otherwise
 * sync information values for records or no lookup at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Attachment;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// Its only state is the values flag, so one instance can build requests for many records;
    /// entities are read through the static Repository and utility classes.
    /// </summary>
    public class RecordRequestProvider : IRecordRequestProvider
    {
        #region Constants

        /// <summary>
        /// Key of the lookup entry that holds a sync id; UpdateRecordRequest treats a lookup
        /// without this key as one built before the record synced, and rebuilds it.
        /// </summary>
        public const string LOOKVALUEKEY_ID = "Id";

        #endregion

        #region Properties

        /// <summary>
        /// When set, new requests carry the complete values of each entity (its synced data with
        /// the local changes merged over it) instead of the local changes alone.
        /// </summary>
        protected bool UseCompleteEntityValues
        {
            get;
            // Set only in the constructor, so the choice holds for the lifetime of the provider.
            private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Defaults to sending complete values; pass false to send only each entity's local data
        /// (RecordData or RelationshipData).
        /// </summary>
        public RecordRequestProvider(bool useCompleteEntityValues = true)
        {
            UseCompleteEntityValues = useCompleteEntityValues;
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Returns null for a null record. The operation is Update once the record has synced, Add
        /// for an unsynced record whose workflow state is Draft, and null for any other unsynced
        /// record, which leaves UpdateRecordRequest or CompleteRecordRequest to decide it later.
        /// Child relationships and the lookup are read from the database at the time of the call.
        /// </summary>
        public RecordRequest CreateRecordRequest(RecordEntity record)
        {
            if (record == null)
                return null;

            RecordOperation? operation;
            if (record.HasBeenSynced())
                operation = RecordOperation.Update;
            else if (record.WorkflowEntityStateName == "Draft")
                operation = RecordOperation.Add;
            else
                operation = null;

            // Example: an unsynced Draft record with two active, valid, unsynced relationships
            // that have values and share the name Items gives Operation Add, no Id lookup, and
            // Records {Items: [two Add requests]}.
            RecordRequest request = new RecordRequest()
            {
                RecordIdentifier = record.RecordId.ToString(),
                Operation = operation,
                Values = UseCompleteEntityValues ? record.MergeData(DataTarget.Data | DataTarget.SyncData) : record.RecordData,
                Records = CreateRecordsForRecord(record),
                Lookup = CreateRecordLookupForRecord(record)
            };

            return request;
        }

        /// <summary>
        /// Refreshes a request built earlier, after some entities may have synced. Returns null
        /// when either argument is null; otherwise it mutates the same request instance and returns
        /// it.
        /// </summary>
        public RecordRequest UpdateRecordRequest(RecordRequest request, RecordEntity record)
        {
            if (request == null || record == null)
                return null;

            // An operation left null at creation is now decided from sync state alone, without the
            // Draft check, and the lookup is rebuilt to match.
            if (request.Operation == null)
            {
                request.Operation = (record.HasBeenSynced()) ? RecordOperation.Update : RecordOperation.Add;
                request.Lookup = CreateRecordLookupForRecord(record);
            }

            // Rebuilds the lookup when the record now has a sync id but the lookup is missing or
            // lacks the Id key, for example one built from sync information values before the
            // first sync. A lookup whose Values is null is left as it is.
            if (record.SyncId != null && (request.Lookup == null || (request.Lookup.Values != null &&
                !request.Lookup.Values.Any(v => v.Key == LOOKVALUEKEY_ID))))
            {
                request.Lookup = CreateRecordLookupForRecord(record);
            }

            // Only child requests whose Lookup is still null are refreshed there, and children
            // whose operation becomes null are filtered out of each group.
            UpdatedRecordsFromRelationships(request.Records, RelationshipUtilities.GetRelationships<RecordEntity>(record.RecordId));
            // Attachments of the record that match the predicates SyncActive == true and !Active
            // are turned into Remove requests, grouped by relationship entity name.
            IDictionary<string, IEnumerable<RecordRequest>> attachments = CreateRecordsFromAttachments(AttachmentEntityUtilities.GetAttachments<RecordEntity>(record.RecordId, true,
                new IEntityPredicateExpression[]
                {
                    new EntityPredicateExpression<AttachmentEntity>(a => a.SyncActive == true),
                    new EntityPredicateExpression<AttachmentEntity>(a => !a.Active)
                }));
            // Merges the attachment groups into the existing groups; ToDictionary throws
            // ArgumentException if an attachment group key equals a relationship key already
            // present.
            request.Records = request.Records.Concat(attachments).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            
            return request;
        }

        /// <summary>
        /// Builds a request for sending one file. Returns null for a null attachment or when the
        /// binary at the attachment's file path cannot be read. The operation is Update if the
        /// attachment has a sync id, otherwise Add.
        /// </summary>
        public RecordRequest CreateRecordRequestForAttachment(AttachmentEntity attachment)
        {
            if (attachment == null)
                return null;


            RecordOperation? operation;
            if (attachment.SyncId != null)
                operation = RecordOperation.Update;
            else
                operation = RecordOperation.Add;

            byte[] attachmentData;
            // A false result ends the method with null before any parent entity is read.
            if (!ApplicationAttachmentProvider.TryGetAttachmentBinary(attachment.FilePath, attachment.FilePathType, out attachmentData))
                return null;

            // The file request carries only Name and Data values; it is never returned on its own
            // but nested under a File key in its parent's request.
            RecordRequest request = new RecordRequest()
            {
                RecordIdentifier = attachment.AttachmentId.ToString(),
                Operation = operation,
                Values = new Dictionary<string, object>()
                {
                    { "Name", attachment.FileName },
                    { "Data", attachmentData },
                },
                Lookup = CreateRecordLookupForAttachment(attachment)
            };

            // check if we are dealing with a direct record attachment 
            if (attachment.RootParentId == attachment.ParentId &&
                attachment.RootParentType == attachment.ParentType &&
                attachment.ParentType == EntityParentUtilities.GetParentType<RecordEntity>())
            {
                // Direct attachment: root and parent match and the parent type is the record type,
                // so a single record-level Update request wraps the file.
                RecordEntity record = Repository.GetSingle<RecordEntity, int>(attachment.ParentId);
                return new RecordRequest()
                {
                    RecordIdentifier = record.RecordId.ToString(),
                    Lookup = CreateRecordLookupForRecord(record),
                    Operation = RecordOperation.Update,
                    Records = new Dictionary<string, IEnumerable<RecordRequest>>()
                    {
                        { "File", new RecordRequest[] { request } }
                    }
                };
            }
                
            // Otherwise the parent is read as a relationship; its Update request holds the file,
            // and CreateParentRecordRequestForRelationship wraps it level by level up to the root
            // record.
            RelationshipEntity relationship = Repository.GetSingle<RelationshipEntity, int>(attachment.ParentId);
            RecordRequest relationshipRequest = new RecordRequest()
            {
                RecordIdentifier = relationship.RelationshipId.ToString(),
                Lookup = CreateRecordLookupForRelationship(relationship),
                Operation = RecordOperation.Update,
                Records = new Dictionary<string, IEnumerable<RecordRequest>>()
                {
                    { "File", new RecordRequest[] { request } }
                }
            };

            // Example: a file on relationship B whose parent is relationship A under record R
            // returns R{A's entity name: [A{B's entity name: [B{File: [file]}]}]}, with every
            // wrapper set to Update.
            return CreateParentRecordRequestForRelationship(relationship, relationshipRequest);
        }

        /// <summary>
        /// Like UpdateRecordRequest, but walks every child request through
        /// CompleteRecordsFromRelationships whether or not its lookup is set, and leaves the
        /// record's lookup alone when the operation was already known.
        /// </summary>
        public RecordRequest CompleteRecordRequest(RecordRequest request, RecordEntity record)
        {
            if (request == null || record == null)
                return null;

            if (request.Operation == null)
            {
                request.Operation = (record.HasBeenSynced()) ? RecordOperation.Update : RecordOperation.Add;
                request.Lookup = CreateRecordLookupForRecord(record);
            }


            // Starts the walk with the default parent operation Update, so top-level children get
            // their operation from their own relationship state.
            CompleteRecordsFromRelationships(request.Records);
            IDictionary<string, IEnumerable<RecordRequest>> attachments = CreateRecordsFromAttachments(AttachmentEntityUtilities.GetAttachments<RecordEntity>(record.RecordId, true,
                new IEntityPredicateExpression[]
                {
                    new EntityPredicateExpression<AttachmentEntity>(a => a.SyncActive == true),
                    new EntityPredicateExpression<AttachmentEntity>(a => !a.Active)
                }));
            // Same merge as in UpdateRecordRequest, with the same exception on a duplicate group
            // key.
            request.Records = request.Records.Concat(attachments).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            return request;
        }

        /// <summary>
        /// Method has to be called on the request before being used to post to the hubs. This method will
        /// set the operations on local database if not already set. The processes and structure have to be
        /// in sync in order for the hub to process all requests finding the proper syncid's to use on the 
        /// local db when saving. We will do that here so that the dependent check will detect that this 
        /// record is synced and should be removed when set to remove.
        /// </summary>
        private void CompleteRecordsFromRelationships(IDictionary<string, IEnumerable<RecordRequest>> records, RecordOperation? parentOperation = RecordOperation.Update)
        {
            // Flattens every group; each request is mutated in place, so the changes show through
            // the dictionary's own sequences.
            IEnumerable<RecordRequest> allRequests = records.SelectMany(r => r.Value);

            // now loop through each to check the database to see if this is an update, or an insert
            // only do this if the operation is NULL.
            foreach (RecordRequest request in allRequests)
            {
                // A parent with a null operation will be dropped, so its children are cleared as
                // well and no database read is made. Requests marked None are left untouched,
                // together with their children.
                if (!parentOperation.HasValue)
                    request.Operation = null;
                else if (request.Operation.HasValue && request.Operation == RecordOperation.None)
                        continue;
                else
                {
                    // The identifier is parsed back into a relationship id; Convert.ToInt32 throws
                    // FormatException for a non-numeric identifier. When no relationship is found
                    // the request stays as it is.
                    RelationshipEntity relationship = Repository.GetSingle<RelationshipEntity, int>(Convert.ToInt32(request.RecordIdentifier));
                    if (relationship != null)
                    {
                        // Decision table, first match wins: a synced child of a Remove parent is
                        // removed too; inactive with SyncActive true gives Remove; active with
                        // SyncActive true gives Update; inactive with SyncActive false or null
                        // gives null. Any other child keeps its operation unless it has neither
                        // values nor children, in which case it becomes null.
                        if (relationship.SyncId != null && parentOperation == RecordOperation.Remove)
                            request.Operation = RecordOperation.Remove;

                        else if (!relationship.Active && relationship.SyncActive == true)
                            request.Operation = RecordOperation.Remove;
                        else if (relationship.Active && relationship.SyncActive == true)
                            request.Operation = RecordOperation.Update;
                        else if (!relationship.Active && relationship.SyncActive == false)
                            request.Operation = null;
                        else if (!relationship.Active && relationship.SyncActive == null)
                            request.Operation = null;
                        else if (request.Values == null || request.Values.Count == 0)
                        {
                            // check if there are any children
                            if (request.Records == null || request.Records.Count == 0)
                                request.Operation = null;
                        }

                        // set the lookup
                        request.Lookup = CreateRecordLookupForRelationship(relationship);

                        // for each child request also update the children find parent, and create the up-to-date lookup
                        if (request.Records != null && request.Records.Count > 0)
                            CompleteRecordsFromRelationships(request.Records, request.Operation);

                        // Attachments under this relationship that are inactive with SyncActive
                        // true become Remove requests beneath it.
                        int parentId = relationship.RelationshipId;
                        bool isActive = true;

                        IEnumerable<AttachmentEntity> attachments = AttachmentEntityUtilities.GetAttachments<RelationshipEntity>(parentId, isActive,
                            new IEntityPredicateExpression[]
                            {
                                new EntityPredicateExpression<AttachmentEntity>(a => a.SyncActive == true),
                                new EntityPredicateExpression<AttachmentEntity>(a => !a.Active)
                            });
                        IDictionary<string, IEnumerable<RecordRequest>> attachmentResponse = CreateRecordsFromAttachments(attachments);
                        // Appended after the recursive call above, so attachment groups are not
                        // walked as relationship requests in this call.
                        request.Records = request.Records.Concat(attachmentResponse).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                    }

                }
            }

            // now that we have our record requests completed we need to clear out any values that are
            // null operation
            for (int x = 0; x < records.Keys.Count; x++)
            {
                // Replaces each group with a lazy filter that drops requests whose operation is
                // null. The predicate runs whenever the group is enumerated, so a later change to
                // an operation still affects the result. Assigning to an existing key adds no
                // keys, so the index loop visits every group once.
                string key = records.Keys.ElementAt(x);
                records[key] = records[key].Where(v => v.Operation != null);
            }

        }

        #endregion

        #region Protected

        /// <summary>
        /// A synced record is looked up by {Id: syncId}. Otherwise the record's sync information
        /// values are used when they can be read and are non-empty; with neither, the result is
        /// null and the hub gets no lookup.
        /// </summary>
        protected RecordLookup CreateRecordLookupForRecord(RecordEntity record)
        {
            if (record.SyncId != null)
            {
                RecordLookup lookup = new RecordLookup()
                {
                    Values = new Dictionary<string, object>()
                };

                lookup.Values.Add(LOOKVALUEKEY_ID, record.SyncId.Value);

                return lookup;
            }

            IDictionary<string, object> syncInformationValues;
            if (record.TryGetSyncInformationValues(out syncInformationValues) && syncInformationValues != null &&
                syncInformationValues.Any())
            {
                return new RecordLookup()
                {
                    Values = syncInformationValues
                };
            }

            return null;
        }

        /// <summary>
        /// Builds the child groups from the record's direct relationships and copies them into a
        /// new dictionary.
        /// </summary>
        protected IDictionary<string, IEnumerable<RecordRequest>> CreateRecordsForRecord(RecordEntity record)
        {
            return (CreateRecordsFromRelationships(RelationshipUtilities.GetRelationships<RecordEntity>(record.RecordId))).ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value);
        }

        /// <summary>
        /// Returns null for a relationship that is inactive with SyncActive false, and for an
        /// active one that is neither valid nor synced. Inactive with SyncActive true gives Remove;
        /// active gives Update when synced and Add otherwise; inactive with SyncActive null keeps a
        /// null operation.
        /// </summary>
        protected RecordRequest CreateRecordRequestFromRelationship(RelationshipEntity relationship)
        {
            // if the relationship is inactive, and not a syncactive then we skip this one.
            if (!relationship.Active && relationship.SyncActive != null && relationship.SyncActive == false)
                return null;

            RecordRequest request = new RecordRequest()
            {
                RecordIdentifier = relationship.RelationshipId.ToString(),
                Values = UseCompleteEntityValues ? relationship.MergeData(DataTarget.Data | DataTarget.SyncData) : relationship.RelationshipData,
                Lookup = CreateRecordLookupForRelationship(relationship)
            };

            if (!relationship.Active && relationship.SyncActive != null && relationship.SyncActive == true)
                request.Operation = RecordOperation.Remove;
            else if (relationship.Active)
            {
                if (!relationship.Valid && relationship.SyncId == null)
                    return null;

                // An active relationship whose EditActive is false is deactivated and saved here,
                // as a side effect of building the request. This request still gets Add or Update,
                // because the branch was chosen from the Active value read before the change.
                if (relationship.EditActive != null && relationship.EditActive == false)
                {
                    relationship.Active = false;
                    relationship.EditActive = null;
                    relationship.Save();
                }

                request.Operation = (relationship.SyncId != null) ? RecordOperation.Update : RecordOperation.Add;
            }

            // always add any child records
            request.Records = CreateRecordsFromRelationships(RelationshipUtilities.GetRelationships<RelationshipEntity>(relationship.RelationshipId));

            // Add a fix for floating attachment records... If there are
            // no records, no values, and the operation is not remove, then we will
            // attempt to handle the files they are associated too.
            if (request.Operation != RecordOperation.Remove)
            {
                // Example: an active synced relationship with no values and no child requests
                // keeps Update only if at least one attachment under it is inactive with
                // SyncActive true. With none, its operation becomes null and
                // CreateRecordsFromRelationships drops it.
                if ((request.Records == null || request.Records.Count == 0) &&
                    (request.Values == null || request.Values.Count == 0))
                {
                    // Counts attachments whose parent is this relationship and which are inactive
                    // with SyncActive true.
                    string parentType = EntityParentUtilities.GetParentType<RelationshipEntity>();

                    List<IEntityPredicateExpression> expressionCriteria = new List<IEntityPredicateExpression>();
                    expressionCriteria.Add(new EntityPredicateExpression<AttachmentEntity>(a =>
                        a.ParentType == parentType && a.ParentId == relationship.RelationshipId));
                    expressionCriteria.Add(new EntityPredicateExpression<AttachmentEntity>(a =>
                        a.SyncActive != null && a.SyncActive == true && a.Active == false));

                    int attachmentCount = Repository.GetCount<AttachmentEntity>(expressionCriteria);
                    request.Operation = (attachmentCount > 0) ? RecordOperation.Update : null;
                }
            }

            request.Records = request.Records.ToDictionary(
                kvp => kvp.Key,
                kvp => kvp.Value);

            return request;
        }

        /// <summary>
        /// Unlike the record lookup there is no fallback, so an unsynced relationship has no
        /// lookup.
        /// </summary>
        protected RecordLookup CreateRecordLookupForRelationship(RelationshipEntity relationship)
        {
            if (relationship.SyncId != null)
            {
                RecordLookup lookup = new RecordLookup()
                {
                    Values = new Dictionary<string, object>()
                };

                lookup.Values.Add(LOOKVALUEKEY_ID, relationship.SyncId.Value);

                return lookup;
            }

            return null;
        }

        /// <summary>
        /// Groups by RelationshipName, or by RelationshipEntityName when the name is null; each key
        /// becomes one entry in the parent's Records.
        /// </summary>
        protected IDictionary<string, IEnumerable<RecordRequest>> CreateRecordsFromRelationships(IEnumerable<RelationshipEntity> relationships)
        {
            Dictionary<string, IEnumerable<RecordRequest>> recordsFromRelationships =
                new Dictionary<string, IEnumerable<RecordRequest>>();

            foreach (IGrouping<string, RelationshipEntity> groupedRelationship in relationships.GroupBy(r => r.RelationshipName ?? r.RelationshipEntityName))
            {
                List<RecordRequest> requests = new List<RecordRequest>();

                foreach (RelationshipEntity relationship in groupedRelationship)
                {
                    RecordRequest request = CreateRecordRequestFromRelationship(relationship);
                    if (request != null)
                        requests.Add(request);
                }

                if (requests != null)
                {
                    // Keeps Remove, None and Update requests outright; an Add or null-operation
                    // request stays only if it has values or child requests. Example: an Add
                    // request with empty values and no children is dropped, and a group left empty
                    // is omitted entirely.
                    requests = requests.Where(v =>
                    {
                        if (v.Operation != null && v.Operation == RecordOperation.Remove)
                            return true;
                        if (v.Operation != null && v.Operation == RecordOperation.None)
                            return true;
                        if (v.Operation != null && v.Operation == RecordOperation.Update)
                            return true;
                        if (v.Values != null && v.Values.Any())
                            return true;
                        if (v.Records != null && v.Records.Any())
                            return true;

                        return false;
                    }).ToList();

                    if (requests.Any())
                    {
                        recordsFromRelationships[groupedRelationship.Key] = requests;
                    }
                }
            }

            return recordsFromRelationships;
        }

        /// <summary>
        /// Recursively wraps a relationship request in Update requests for each ancestor until it
        /// reaches a relationship whose direct parent is the root record. Each wrapper keys its
        /// child by the child relationship's RelationshipEntityName, not RelationshipName, and uses
        /// the ancestor's sync-id lookup.
        /// </summary>
        protected RecordRequest CreateParentRecordRequestForRelationship(RelationshipEntity relationship, RecordRequest relationshipRequest)
        {
            if (relationship.RootParentId == relationship.ParentId &&
                relationship.RootParentType == relationship.ParentType &&
                relationship.ParentType == EntityParentUtilities.GetParentType<RecordEntity>())
            {
                RecordEntity record = Repository.GetSingle<RecordEntity, int>(relationship.ParentId);
                return new RecordRequest()
                {
                    RecordIdentifier = record.RecordId.ToString(),
                    Lookup = CreateRecordLookupForRecord(record),
                    Operation = RecordOperation.Update,
                    Records = new Dictionary<string, IEnumerable<RecordRequest>>()
                    {
                        {relationship.RelationshipEntityName,  new RecordRequest[] { relationshipRequest } }
                    }
                };
            }
            else
            {
                // Climbs one level: the parent relationship becomes the wrapper, and the call
                // repeats with it.
                RelationshipEntity parentRelationship = Repository.GetSingle<RelationshipEntity, int>(relationship.ParentId);
                RecordRequest request = new RecordRequest()
                {
                    RecordIdentifier = parentRelationship.RelationshipId.ToString(),
                    Lookup = CreateRecordLookupForRelationship(parentRelationship),
                    Operation = RecordOperation.Update,
                    Records = new Dictionary<string, IEnumerable<RecordRequest>>()
                    {
                        {relationship.RelationshipEntityName,  new RecordRequest[] { relationshipRequest } }
                    }
                };

                return CreateParentRecordRequestForRelationship(parentRelationship, request);
            }
        }

        /// <summary>
        /// Refreshes only child requests that had no lookup when built and whose relationship has
        /// since gained a sync id; the matching relationship comes from the supplied list rather
        /// than a new query. Children that already have a lookup, or that have no matching
        /// relationship, keep their operation.
        /// </summary>
        protected void UpdatedRecordsFromRelationships(IDictionary<string, IEnumerable<RecordRequest>> records, IEnumerable<RelationshipEntity> relationships)
        {
            if (records != null)
            {
                // figure out if we need to update the operation to remove
                foreach (RecordRequest request in records.SelectMany(r => r.Value))
                {
                    RelationshipEntity relationship = relationships.Where(r => r.RelationshipId.ToString() == request.RecordIdentifier).FirstOrDefault();

                    if (relationship != null)
                    {
                        if (request.Lookup == null)
                        {

                            if (relationship.SyncId != null)
                            {
                                // Same decision table as in CompleteRecordsFromRelationships,
                                // minus the cascade from a removed parent.
                                if (!relationship.Active && relationship.SyncActive == true)
                                    request.Operation = RecordOperation.Remove;
                                else if (relationship.Active && relationship.SyncActive == true)
                                    request.Operation = RecordOperation.Update;
                                else if (!relationship.Active && relationship.SyncActive == false)
                                    request.Operation = null;
                                else if (!relationship.Active && relationship.SyncActive == null)
                                    request.Operation = null;
                                else if (request.Values == null || request.Values.Count == 0)
                                {
                                    // check if there are any children
                                    if (request.Records == null || request.Records.Count == 0)
                                        request.Operation = null;
                                }

                                int parentId = relationship.RelationshipId;
                                bool isActive = true;

                                IEnumerable<AttachmentEntity> attachments = AttachmentEntityUtilities.GetAttachments<RelationshipEntity>(parentId, isActive,
                                    new IEntityPredicateExpression[]
                                    {
                                        new EntityPredicateExpression<AttachmentEntity>(a => a.SyncActive == true),
                                        new EntityPredicateExpression<AttachmentEntity>(a => !a.Active)
                                    });
                                IDictionary<string, IEnumerable<RecordRequest>> attachmentResponse = CreateRecordsFromAttachments(attachments);
                                // The attachment Remove groups are merged in before the lookup is
                                // set; a duplicate group key makes ToDictionary throw.
                                request.Records = request.Records.Concat(attachmentResponse).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                                // set the lookup
                                request.Lookup = CreateRecordLookupForRelationship(relationship);
                            }
                        }

                        // Any request that still holds an operation, refreshed here or not, has
                        // its children checked against that relationship's current child
                        // relationships.
                        if (request.Operation != null)
                        {
                            UpdatedRecordsFromRelationships(request.Records,
                                RelationshipUtilities.GetRelationships<RelationshipEntity>(relationship.RelationshipId));
                        }
                    }
                }

                // now that we have our record requests completed we need to clear out any values that are
                // null operation
                for (int x = 0; x < records.Keys.Count; x++)
                {
                    // As in CompleteRecordsFromRelationships, each group becomes a lazy filter
                    // that drops requests with a null operation.
                    string key = records.Keys.ElementAt(x);
                    records[key] = records[key].Where(v => v.Operation != null);
                }
            }
        }

        /// <summary>
        /// Groups by RelationshipEntityName. Unlike the relationship version, a group is stored
        /// even when every attachment in it yields null, which leaves an empty sequence under that
        /// key.
        /// </summary>
        protected IDictionary<string, IEnumerable<RecordRequest>> CreateRecordsFromAttachments(IEnumerable<AttachmentEntity> attachments)
        {
            Dictionary<string, IEnumerable<RecordRequest>> recordsFromAttachments =
                new Dictionary<string, IEnumerable<RecordRequest>>();

            foreach (IGrouping<string, AttachmentEntity> groupedAttachments in attachments.GroupBy(r => r.RelationshipEntityName))
            {
                List<RecordRequest> requests = new List<RecordRequest>();

                foreach (AttachmentEntity attachment in groupedAttachments)
                {
                    RecordRequest request = CreateRecordRequestFromAttachment(attachment);
                    if (request != null)
                        requests.Add(request);
                }

                recordsFromAttachments[groupedAttachments.Key] = requests;
            }

            return recordsFromAttachments;
        }

        protected RecordRequest CreateRecordRequestFromAttachment(AttachmentEntity attachment)
        {
            // Only one case yields a request: an inactive attachment that has a sync id and
            // SyncActive true, sent as Remove. Active attachments, inactive unsynced ones, and
            // inactive ones with SyncActive false or null all return null.
            if (!attachment.Active && (attachment.SyncId == null || (attachment.SyncActive != null && attachment.SyncActive == false)))
                return null;

            if (!attachment.Active && attachment.SyncActive != null && attachment.SyncActive == true)
            {
                return new RecordRequest()
                {
                    RecordIdentifier = attachment.AttachmentId.ToString(),
                    Lookup = CreateRecordLookupForAttachment(attachment),
                    Operation = RecordOperation.Remove
                };
            }

            return null;
        }

        /// <summary>
        /// Same rule as the relationship lookup: {Id: syncId} when synced, otherwise null.
        /// </summary>
        protected RecordLookup CreateRecordLookupForAttachment(AttachmentEntity attachment)
        {
            if (attachment.SyncId != null)
            {
                RecordLookup lookup = new RecordLookup()
                {
                    Values = new Dictionary<string, object>()
                };

                lookup.Values.Add(LOOKVALUEKEY_ID, attachment.SyncId.Value);

                return lookup;
            }

            return null;
        }


        /// <summary>
        /// For child requests without a lookup whose attachment now has a sync id, sets Remove when
        /// the attachment is inactive with SyncActive true and Update otherwise, then adds the Id
        /// lookup. Unlike the relationship variant, it neither recurses nor filters out null
        /// operations.
        /// </summary>
        protected void UpdatedRecordsFromAttachments(IDictionary<string, IEnumerable<RecordRequest>> records, IEnumerable<AttachmentEntity> attachments)
        {
            if (records != null)
            {
                // figure out if we need to update the operation to remove
                foreach (RecordRequest request in records.SelectMany(r => r.Value))
                {
                    AttachmentEntity attachment = attachments.Where(r => r.AttachmentId.ToString() == request.RecordIdentifier).FirstOrDefault();

                    if (attachment != null && request.Lookup == null)
                    {

                        if (attachment.SyncId != null)
                        {
                            if (!attachment.Active && attachment.SyncActive == true)
                                request.Operation = RecordOperation.Remove;
                            else
                                request.Operation = RecordOperation.Update;
                            // set the lookup
                            request.Lookup = CreateRecordLookupForAttachment(attachment);
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
