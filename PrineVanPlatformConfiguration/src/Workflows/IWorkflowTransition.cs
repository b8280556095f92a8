/*
 * A directed edge between two workflow states, leading from one to the other.
 */
namespace PrineVan.Platform.Configuration.Workflows
{
    public interface IWorkflowTransition 
    {
        IWorkflowState From { get; }

        IWorkflowState To { get; }
    }
}
