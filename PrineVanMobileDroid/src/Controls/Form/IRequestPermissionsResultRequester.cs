/*
 * Counterpart of the activity-result requester for runtime permission results: it lists its
 * request codes and receives the permissions with their grant results.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace PrineVan.Mobile.Droid.Controls.Form
{
    public interface IRequestPermissionsResultRequester
    {
        Activity Activity { get; }
        IEnumerable<int> RequestCodes { get; }

        void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults);
    }
}
