/*
 * Lists the request codes it handles, receives the matching activity results and exposes its
 * owning activity.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace PrineVan.Mobile.Droid.Controls.Form
{
    public interface IActivityResultRequester
    {
        Activity Activity { get; }
        IEnumerable<int> RequestCodes { get; }
        void OnActivityResult(int requestCode, Result resultCode, Intent data);
    }
}
