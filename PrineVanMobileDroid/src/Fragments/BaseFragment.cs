/*
 * Base class for the app's support-library fragments; it gives each subclass the current
 * VelocityApplication through one property that subclasses can override.
 */
using Android.Support.V4.App;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;

namespace PrineVan.Mobile.Droid.Fragments
{
    public abstract class BaseFragment : Fragment
    {
        #region Protected
        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }
        #endregion
    }
}
