namespace PrineVan.Mobile.Core.Service.Job
{
    public class TokenVerificationServiceJob : IServiceJob
    {
        /// <summary>
        /// Throws if application is null, unlike the other jobs, which return early.
        /// </summary>
        public void PerformJob(IApplication application)
        {
            // This will assert that the context has ALL the correct tokens and validity
            if (application.IsReady() && application.IsConnected() && application.Context != null)
            {
                application.Context.Validate();
            }
        }
    }
}
