/*
 * The outcome of pulling webpart data; Skipped is 0, so it is the default.
 */
namespace PrineVan.Mobile.Core.Webpart
{
    public enum PullWebpartDataResult
    {
        Skipped = 0,
        Success,
        NoData,
        Failure,
        Error
    }
}
