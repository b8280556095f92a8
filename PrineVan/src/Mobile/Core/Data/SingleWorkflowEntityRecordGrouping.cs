/*
 * Groups records under one workflow entity. The display name is the workflow title, read once at
 * construction, while the identifier is read from the workflow's Name on each access.
 */
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Core.Data
{
    public partial class SingleWorkflowEntityRecordGrouping : IRecordGrouping
    {
        private string title;
        private IWorkflowEntity workflow;

        public SingleWorkflowEntityRecordGrouping(IWorkflowEntity workflow)
        {
            this.workflow = workflow;
            title = workflow.Title;
        }

        public string GroupIdentifier => workflow.Name;

        public string GroupingDisplayName => title;
    }
}
