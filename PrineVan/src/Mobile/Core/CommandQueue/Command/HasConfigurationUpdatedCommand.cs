/*
 * Queues a check for a newer configuration, carrying a force flag and the time from which the
 * check applies.
 */
using System;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
    public class HasConfigurationUpdatedCommand : BaseCommand<string>
    {
        public override bool AllowDuplicates
        {
            get
            {
                // Duplicates are allowed only when the check is forced.
                return ForceUpdateCheck;
            }
        }
        
        public override string CommandType => "HasConfigurationUpdatedCommand";

        protected IApplication Application { get; private set; }

        protected bool ForceUpdateCheck { get; private set; }

        protected DateTime NextCheck { get; private set; }

        public HasConfigurationUpdatedCommand(IApplication application, bool force = false)
        {
            ForceUpdateCheck = force;
            Application = application;

            var utcNow = DateTime.UtcNow;
            
            DateTime nextCheck;
            if (Application.Context.Settings.TryGetDateValue("ConfigurationVersionNextCheck", out nextCheck))
            {
                // A stored next-check time is never kept if it lies in the past. With now at
                // 09:00, a stored 10:00 is kept but a stored 08:00 becomes 09:00. With no stored
                // value, now is used.
                NextCheck = nextCheck > utcNow ? nextCheck : utcNow;
            }
            else
            {
                NextCheck = utcNow;
            }
        }

        protected override string GenerateParameters()
        {
            // Gives "1,<time>" when forced and "0,<time>" otherwise, with the time formatted by
            // the application.
            return string.Format("{0},{1}", ForceUpdateCheck ? "1" : "0", Application.FormatDateTime(NextCheck));
        }
    }
}
