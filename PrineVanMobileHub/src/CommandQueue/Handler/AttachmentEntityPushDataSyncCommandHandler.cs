/*
 * Uploads one locally stored attachment to the "entityrecord" endpoint as part of its root record.
 * The constructor reads the attachment id from the command parameters and loads the attachment,
 * then the record named by its root parent id. ExecuteCommand stops with Failed when either is
 * missing; otherwise the base handler runs, using GetRequestData for the body and
 * EntityRecordResponseParser for the reply. The success and failure hooks add a user-action event
 * against the root record after the base hooks have run.
 */
using System.Threading;

using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.DependencyInjection;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Api.Data.Parser;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class AttachmentEntityPushDataSyncCommandHandler
        :
        BaseNetworkingCommandHandler<EntityRecordRequest, EntityRecordResponse>
    {
        /// <summary>
        /// Null when the parameters are empty, are not an integer, or name no stored attachment.
        /// </summary>
        protected AttachmentEntity Attachment { get; private set; }
        /// <summary>
        /// Looked up only when Attachment was found. It stays null otherwise, or when the root
        /// parent id matches no record.
        /// </summary>
        protected RecordEntity Record { get; private set; }

        protected override string TargetEndpoint
        {
            get
            {
                return "entityrecord";
            }
        }

        protected override IResponseParser<EntityRecordResponse> ResponseParser
        {
            get
            {
				// A new parser is created each time the property is read.
				return new EntityRecordResponseParser();
            }
        }

        [InjectConstructor]
        public AttachmentEntityPushDataSyncCommandHandler(CommandEntity command,
            IApplication application)
            :
            base(command, application)
        {
            int attachmentId;
            if (!string.IsNullOrEmpty(command.Parameters) && int.TryParse(command.Parameters, out attachmentId))
            {
                Attachment = Repository.GetSingle<AttachmentEntity, int>(attachmentId);

                // Root parrent of an attachment is a record.
                if (Attachment != null)
                {
                    Record = Repository.GetSingle<RecordEntity, int>(Attachment.RootParentId);
                }
            }
        }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
        {
            if (Attachment == null || Record == null)
            {
                // No work to do, as attachment doesn't exist; 
                // this may occur if attachment is added, uploaded, and then deleted before a new attempt is made to upload the data.
                return CommandHandlerResult.Failed;
            }

            return base.ExecuteCommand(cancellation);
        }

        protected override EntityRecordRequest GetRequestData()
        {
            // The record request is built for the attachment alone. Its identifier, operation,
            // lookup, child records and values are copied unchanged below.
            RecordRequestProvider provider = new RecordRequestProvider(true);
            RecordRequest attachmentRecordRequest = provider.CreateRecordRequestForAttachment(Attachment);

            // The entity name comes from the root record and the state name from the attachment
            // itself. ExecuteCommand returns Failed before reaching the base when either is null.
            EntityRecordRequest request = new EntityRecordRequest()
            {
                EntityName = Record.WorkflowEntityName,
                StateName = Attachment.WorkflowEntityStateName,
                RecordIdentifier = attachmentRecordRequest.RecordIdentifier,
                Operation = attachmentRecordRequest.Operation,
                Lookup = attachmentRecordRequest.Lookup,
                Records = attachmentRecordRequest.Records,
                Values = attachmentRecordRequest.Values
            };
            return request;
        }

        protected override void OnHandleSuccess()
        {
            base.OnHandleSuccess();
			// The event is recorded against the root record, not the attachment.
			UserActions.RecordRecordEvent ("Attachment Server Up", Record);
        }

		protected override void OnHandleFailure()
		{
			base.OnHandleFailure();
			UserActions.RecordRecordEvent("Attachment Server Up Failed", Record);
		}
    }
}
