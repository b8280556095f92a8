/*
 * Supplies a record snapshot provider that never takes a snapshot, shared as one lazily created
 * instance. Despite its name it sends no messages, and it is a distinct type from the messaging
 * class of the same name.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Snapshot
{
    public class EmptyApplicationMessageSender : IRecordSnapshotProvider
    {
        private static IRecordSnapshotProvider instance;

        #region Constructor

        private EmptyApplicationMessageSender()
        {
        }

        #endregion

        #region IRecordSnapshotProvider Members

        /// <summary>
        /// The result is null for every record, including a null record.
        /// </summary>
        public RecordSnapshotEntity TakeSnapshot(RecordEntity record)
        {
            // They can return null if there is no way / reason to take a snapshot
            return null;
        }

        #endregion

        #region Singleton

        public static IRecordSnapshotProvider Instance
        {
            get
            {

                if (EmptyApplicationMessageSender.instance == null)
                {
                    EmptyApplicationMessageSender.instance = new EmptyApplicationMessageSender();
                }

                return EmptyApplicationMessageSender.instance;

            }
        }
        #endregion

    }
}
