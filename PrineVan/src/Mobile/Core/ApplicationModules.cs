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

        Fire,

        AloneWorker,

        SiteInspections,

        // Names the Android screens use for the same modules.
        EHSAudits = Audit,
        MyChecklists = Audit,
        CorrectiveActions = Task,
    }
}
