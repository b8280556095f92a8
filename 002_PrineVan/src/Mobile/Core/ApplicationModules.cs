namespace PrineVan.Mobile.Core
{
    using System.Threading.Tasks;

    /// <summary>
    /// Module areas of the app.
    /// </summary>
    public enum ApplicationModules
    {
        Incident,

        Audit,

        Task,
    }
}
