/*
 * Announces a synced record under the fixed name "RecordUploaded", carrying the record id as text,
 * so id 7 gives content "7".
 */
namespace PrineVan.Mobile.Core.Messaging.Messages
{
    public class RecordSyncedMessage : IMessage
    {
        public string Name
        {
            get { return "RecordUploaded"; }
        }

        public string MessageContent
        {
            get
            {
                return SyncedRecordId.ToString();
            }
        }

        public int SyncedRecordId
        {
            get;
            private set;
        }

        public RecordSyncedMessage(int syncedRecordId)
        {
            this.SyncedRecordId = syncedRecordId;
        }
    }
}
