/*
 * Queues a push of one statistic entry for sync, using that entry's LogId as the parameter string.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    public class StatisticEntityPushDataSyncCommand : BaseCommand<string>
    {
        public override bool AllowDuplicates
        {
            get
            {
                return false;
            }
        }
        
        public override string CommandType => "StatisticEntityPushDataSyncCommand";

        /// <summary>
        /// Exposes the same text the command queues, computed on each read; for a LogId of 4, it is
        /// "4".
        /// </summary>
        public string Parameters => GenerateParameters();

        protected StatisticEntity StatisticEntry { get; private set; }


        public StatisticEntityPushDataSyncCommand(StatisticEntity statisticEntry)
        {
            StatisticEntry = statisticEntry;
        }

        protected override string GenerateParameters()
        {
            return StatisticEntry.LogId.ToString();
        }
    }
}
