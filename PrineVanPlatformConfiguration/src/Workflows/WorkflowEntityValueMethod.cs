/*
 * Choices for IWorkflowRelationship.Method, stored as the integers zero to three.
 */
namespace PrineVan.Platform.Configuration.Workflows
{
    public enum WorkflowEntityValueMethod
    {
        Static = 0,
        Lookup = 1,
        Template = 2,
        LookupOrTemplate = 3
    }
}
