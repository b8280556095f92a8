namespace PrineVan.Platform.Configuration.Workflows
{
    /// <summary>
    /// A workflow read from the configuration; no member is read through it.
    /// </summary>
    public interface IConfigurationWorkflow
    {
    }
}
