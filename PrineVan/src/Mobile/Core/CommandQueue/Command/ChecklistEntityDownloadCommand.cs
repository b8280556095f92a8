/*
 * Queues the download of one checklist, carried as a plain integer ID that is also the whole
 * parameter string.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    public class ChecklistEntityDownloadCommand : BaseCommand<string>
    {
        public override bool AllowDuplicates
        {
            get
            {
                return false;
            }
        }

        public override string CommandType => "ChecklistEntityDownloadCommand";

        public int ChecklistId { get; private set; }

        

        public ChecklistEntityDownloadCommand(int Id)
        {
            ChecklistId = Id;
        }

        /// <summary>
        /// For example, a ChecklistId of 15 gives "15".
        /// </summary>
        protected override string GenerateParameters()
        {
            return ChecklistId.ToString();
        }
    }
}
