using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Hub.Api.Data;
using System;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using Newtonsoft.Json;
using PrineVan.Mobile.Hub.Api.Data.Parser;
using System.Threading;
using PrineVan.Mobile.Hub.Context;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class PushRecordCommandHander : BaseNetworkingCommandHandler<EntityRecordRequest, EntityRecordResponse>
    {
        /// <summary>
        /// Returns the <see cref="M:PushRecordCommandHander.RequestData"/>API endpoint.
        /// </summary>
        protected override String TargetEndpoint
        {
            get { return "entityrecord"; }
        }

        /// <summary>
        /// Returns the response parser for this command's response.
        /// </summary>
        protected override IResponseParser<EntityRecordResponse> ResponseParser
        {
            get { return new EntityRecordResponseParser(); }
        }

        /// <summary>
        /// Gets the <see cref="PrineVan.Mobile.Core.CommandQueue.Command.PushRecordCommand.Parameters"/> to retrieve and push data for.
        /// </summary>
        protected PrineVan.Mobile.Core.CommandQueue.Command.PushRecordCommand.Parameters Parameters { get; private set; }

        /// <summary>
        /// Gets the <see cref="RecordEntity"/> to retrieve and push data for.
        /// </summary>
        protected RecordEntity Record { get; private set; }

        /// <summary>
        /// Constructs a new <see cref="PushRecordCommandHander"/> with the given <see cref="IApplication"/>.
        /// </summary>
        /// <param name="command">The <see cref="CommandEntity"/> to push specified record data for.</param>
        /// <param name="application">The <see cref="IApplication"/> containing the aforementioned command.</param>
        public PushRecordCommandHander(CommandEntity command, IApplication application)
            : base(command, application)
        {
            // Parameters may be null when the stored command has none; every later step checks for
            // that before reading the snapshot or record.
            Parameters = PushRecordCommand.Parameters.Converter.GetParameters(command.Parameters);

            // The record is looked up by its RecordId to ensure that proper data is attached upon
            // a record being submitted
            if (this.Parameters != null && this.Parameters.RecordSnapshot != null)
                Record = Repository.GetSingle<RecordEntity, int>(Parameters.RecordSnapshot.RecordId);
        }

        /// <summary>
        /// Constructs a new <see cref="EntityRecordRequest"/> using the given parameters and records.
        /// </summary>
        /// <param name="parameters">Parameters id and entity name information.</param>
        /// <param name="record">The record to use.</param>
        /// <returns>The <see cref="EntityRecordRequest"/> required to send to the server, or null if the snapshot, record or workflow entity state is missing.</returns>
        public static EntityRecordRequest BuildRequestData(PrineVan.Mobile.Core.CommandQueue.Command.PushRecordCommand.Parameters parameters, RecordEntity record)
        {
            // Returns null when the snapshot, the record or the current workflow state name is
            // missing, so callers must handle a null request.
            if (parameters.RecordSnapshot != null && record != null && !String.IsNullOrEmpty(parameters.CurrentWorkflowEntityStateName))
            {
                // The snapshot holds the request as JSON captured when the command was queued, so
                // the server receives that data merged with the record's current state.
                var recordRequest = JsonConvert.DeserializeObject<RecordRequest>(parameters.RecordSnapshot.SerializedRecordRequest);

                // A snapshot whose sync state has not been updated is brought up to date from the
                // record; otherwise the request is completed from it.
                if (!parameters.RecordSnapshot.UpdatedSyncState)
                    recordRequest = new RecordRequestProvider(true).UpdateRecordRequest(recordRequest, record);
                else
                    recordRequest = new RecordRequestProvider(true).CompleteRecordRequest(recordRequest, record);

                return new EntityRecordRequest()
                {
                    EntityName = record.WorkflowEntityName,
                    StateName = parameters.CurrentWorkflowEntityStateName,
                    TransitionName = parameters.TargetWorkflowEntityStateName,
                    RecordIdentifier = recordRequest.RecordIdentifier,
                    Operation = recordRequest.Operation,
                    Lookup = recordRequest.Lookup,
                    Records = recordRequest.Records,
                    Values = recordRequest.Values
                };
            }

            return null;
        }

        /// <summary>
        /// Request to the ServerUp operation to lock the data on the handset.
        /// </summary>
        protected override void OnPreExecute()
        {
            // Only records still present are locked, so a deleted record never holds a ServerUp
            // lock.
            if (Record != null)
                ApplicationRecordLocker.Instance.Lock(Record, RecordLockPerspective.ServerUp);
        }

        /// <summary>
        /// Once executed the ServerUp lock will be released on the record.
        /// </summary>
        /// <param name="cancellation">The token passed to the cancel the current request operation.</param>
        /// <returns>The <see cref="M:CommandHandlerResult"/> for the request.</returns>
        protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
        {
            // If the record is null then it has been deleted. Do nothing.
            if (Record == null || (Record.SyncActive.HasValue && !Record.SyncActive.Value))
                return CommandHandlerResult.Success;

            return base.ExecuteCommand(cancellation);
        }

        /// <summary>
        /// Runs for both success and failure; it releases every ServerUp lock, including locks not
        /// taken by this handler.
        /// </summary>
        protected override void OnExecuteComplete(CommandHandlerResult result)
        {
            // this will unlock everything
            ApplicationRecordLocker.Instance.Unlock(RecordLockPerspective.ServerUp);
        }

        protected override EntityRecordRequest GetRequestData()
        {
            return BuildRequestData(Parameters, Record);
        }

        protected override void OnParsingResponseSucceeded()
        {
            // The base handler runs first so the record is read back only after the parsed
            // response has been applied.
            base.OnParsingResponseSucceeded();

            // Update the reference
            Record = Repository.GetSingle<RecordEntity, int>(Record.RecordId);

            // Attachments are queued before the refresh so they are uploaded against the record as
            // it was just sent.
            if (Record != null)
                SyncAllAttachments();

            // only when the sync id is present do we know the record was created 
            // on the server so we need to synchronize it back again
            if (Record != null && Record.SyncId.HasValue)
            {
                // Check whether the configuration has been updated
                CommandRegistrar.RegisterCommand(new HasConfigurationUpdatedCommand(Application, true), Priority.High);

                // Pull the record back from the server
                CommandRegistrar.RegisterCommand(new PullRecordCommand(Record.WorkflowEntityName, Record.SyncId.Value.ToString(), Record.SyncVersion));
            }
        }

        /// <summary>
        /// Queues only active attachments of this record that have no SyncId and belong to the
        /// current workflow state, so attachments already on the server are not sent again.
        /// </summary>
        protected virtual void SyncAllAttachments()
        {
            var entityTypeName = EntityParentUtilities.GetParentType<RecordEntity>();
            var parentKeyId = Record.RecordId;
            var attachmentExpressions = new IEntityPredicateExpression[] {
             new EntityPredicateExpression<AttachmentEntity>(a => a.SyncId == null),
             new EntityPredicateExpression<AttachmentEntity>(a => a.WorkflowEntityStateName == Parameters.CurrentWorkflowEntityStateName)
            };

            var attachments = AttachmentEntityUtilities.GetAllActiveAttachments(entityTypeName, parentKeyId, attachmentExpressions);
            // After those have been sent then sync all attachments not already shared so they are available
            foreach (var attachment in attachments)
                CommandRegistrar.RegisterCommand(new AttachmentEntityPushDataSyncCommand(attachment));
        }

        /// <summary>
        /// Here to modify the behavior of this Command handler when it
        /// has been received and ready to call ApplyHandlerResult
        /// </summary>
        protected override void OnHandleSuccess()
        {
            base.OnHandleSuccess();

            UserActions.RecordRecordEvent("Server Up", Record);
        }

        protected override void OnHandleFailure()
        {
            base.OnHandleFailure();

            // The snapshot is marked failed and saved before the report is sent, so the failure
            // stays recorded even if reporting throws.
            Parameters.RecordSnapshot.HasFailed = true;

            Parameters.RecordSnapshot.Save();

            // Log the sync failure so they can view it again later
            RecordEntityUtilities.LogSyncFailure(Record);

            // Send this message as a message via email
            SendRequestViaEmail(Parameters);

            UserActions.RecordRecordEvent("Server Up Failed", Record);
        }

        private static string HelpMessageBodyFormat = @"
Subject:
Error submitting record {0}
Message:
{1}

PartnerID: {2}
Username: {3}
Device: {4}
Platform Version: {5}
App Version: {6}
Configuration Date: {7} (UTC)
Date Message Created: {8} (UTC)
Data {9}
";
        private void SendRequestViaEmail(PrineVan.Mobile.Core.CommandQueue.Command.PushRecordCommand.Parameters parameters)
        {
            // The report carries the request rebuilt from the current record, which is null if the
            // snapshot or record is gone.
            var message = JsonConvert.SerializeObject(GetRequestData());

            string partnerId = "";
            string username = "";

            var context = Application.Context as IIdentityContext;
            if (context != null)
            {
                partnerId = context.PartnerId;
                username = context.Username;
            }

            // Reporting must never make failure handling throw, so any exception here is
            // swallowed.
            try
            {
                if (Application != null)
                {
                    //- Report the situation
                    SendMessageViaEmail(message, username, partnerId, Application.Properties, Application.Configuration == null ? null : Application.Configuration.ApplicableOn);
                }
                else
                {
                    // Without an application the property provider passed is null, so
                    // SendMessageViaEmail throws here and the catch below swallows it.
                    SendMessageViaEmail(message, "support", "support", null, null);
                    //- Report the situation without application details
                }
            }
            catch { }
        }

        private void SendMessageViaEmail(string body, string username, string partnerId, IPropertyProvider applicationProperties, DateTime? configDate)
        {

            string category = "TECHNICALSUPPORT";
            string deviceModel = applicationProperties.GetTextValue("DeviceModel");
            string deviceVersion = applicationProperties.GetTextValue("DeviceVersion");
            string appVersion = applicationProperties.GetTextValue("ApplicationVersion");

            // Argument order must match the numbered placeholders in HelpMessageBodyFormat; the
            // message placeholder is left empty.
            string messageBody = string.Format(
                HelpMessageBodyFormat,
                Record.RecordId,
                "",
                partnerId,
                username,
                deviceModel,
                deviceVersion,
                appVersion,
                configDate,
                DateTime.UtcNow,
                body);

            string title = "Record failed to submit for " + partnerId + ": " + username;

            Feedback feedback = new Feedback()
            {
                Category = category,
                Title = title,
                Body = messageBody
            };

            try
            {
                // When offline nothing is posted and nothing is saved; the local copy is kept only
                // when posting throws.
                if (this.Application.IsConnected())
                {
                    Hub.PostApiData("feedback", feedback, true);
                }
            }
            catch
            {
                // locally save message
                var messageEntity = new MessageEntity()
                {
                    Body = messageBody,
                    Title = title,
                    Category = category
                };
                // The message is saved before its push command is queued so the command refers to
                // a stored entity.
                messageEntity.Save();

                CommandRegistrar.RegisterCommand(new MessageEntityPushDataSyncCommand(messageEntity));
            }

        }
    }

}
