/*
 * Queues a push of one attachment record for sync, identified only by its attachment ID.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    public class AttachmentEntityPushDataSyncCommand : BaseCommand<string>
    {
        public override bool AllowDuplicates
        {
            get
            {
                return false;
            }
        }

        public override string CommandType => "AttachmentEntityPushDataSyncCommand";

        protected AttachmentEntity AttachmentEntry { get; private set; }

        

        public AttachmentEntityPushDataSyncCommand(AttachmentEntity attachment)
        {
            AttachmentEntry = attachment;
        }

        /// <summary>
        /// The parameter string is just the ID as text; for example, an AttachmentId of 42 gives
        /// "42". AttachmentEntry must be non-null by this point.
        /// </summary>
        protected override string GenerateParameters()
        {
            return AttachmentEntry.AttachmentId.ToString();
        }
    }
}
