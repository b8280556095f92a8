/*
 * A workflow state that also carries a status code.
 */
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Core.Platform.Configuration.Workflows
{
    public interface IWorkflowRootEntityState : IWorkflowState
    {
        string StatusCode { get; }
    }
}
