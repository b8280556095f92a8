/*
 * Queues a push of one log entry for sync, identified by its LogId, which is also the whole
 * parameter string.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    public class LogEntityPushDataSyncCommand : BaseCommand<string>
    {
        public override bool AllowDuplicates
        {
            get
            {
                return false;
            }
        }
        
        public override string CommandType => "LogEntityPushDataSyncCommand";

        protected LogEntity LogEntry { get; private set; }


        public LogEntityPushDataSyncCommand(LogEntity logEntry)
        {
            LogEntry = logEntry;
        }

        /// <summary>
        /// For example, a LogId of 8 gives "8". LogEntry must not be null here.
        /// </summary>
        protected override string GenerateParameters()
        {
            return LogEntry.LogId.ToString();
        }
    }
}
