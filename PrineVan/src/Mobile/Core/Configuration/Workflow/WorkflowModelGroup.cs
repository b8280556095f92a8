/*
 * Workflow groupings; Unknown is 0 and so the default, and Tasks aliases Task.
 */
namespace PrineVan.Mobile.Core.Configuration.Workflow
{
    using System.Threading.Tasks;

    public enum WorkflowModelGroup
    {
        Unknown,

        Incident,

        Audit,

        Task,

        Tasks = Task,
    }
}
