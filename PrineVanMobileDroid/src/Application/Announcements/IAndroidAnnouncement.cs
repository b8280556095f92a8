/*
 * An announcement with a key, title and message that reports whether it is new for an application
 * context and can show itself in a view.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Context;

namespace PrineVan.Mobile.Droid.Application.Announcements
{
    public interface IAndroidAnnouncement
    {
        string Key { get; }
        string Title { get; }
        string Message { get; }
        bool IsNew(IApplicationContext context);
        void DisplayAnnouncement(IApplicationContext appContext, Android.Views.View view); 
    }
}
