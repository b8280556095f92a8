/*
 * Try-pattern lookup of the latest announcement for an application context.
 */
using PrineVan.Mobile.Core.Context;

namespace PrineVan.Mobile.Droid.Application.Announcements
{
    public interface IAndroidAnnouncementProvider
    {
        bool TryGetLatestAnnouncement(IApplicationContext context, out IAndroidAnnouncement announcement); 
    }
}
