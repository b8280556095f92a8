/*
 * Workflow entity that also carries a CategoryCode, on top of everything IWorkflowEntity exposes.
 */
namespace PrineVan.Core.Platform.Configuration.Workflows
{
    using PrineVan.Platform.Configuration.Forms;
    using PrineVan.Platform.Configuration.Workflows;

    public interface IWorkflowRootEntity : IWorkflowEntity
    {
        string CategoryCode { get; }
    }
}
