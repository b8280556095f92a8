/*
 * Contract for a form activity that keeps one settable slot each for the current activity-result
 * requester and the current permission-result requester.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Controls.Form;

namespace PrineVan.Mobile.Droid.Activities.Form
{
	public interface IFormActivity
    {
	    IActivityResultRequester CurrentActivityResultRequester { get; set; }

	    IRequestPermissionsResultRequester CurrentRequestPermissionsResultRequester { get; set; }
    }
}
