/*
 * A service exposes the one job it runs, as an IServiceJob.
 */
namespace PrineVan.Mobile.Core.Service
{
    public interface IService
    {
        Job.IServiceJob Job { get; }
    }
}
