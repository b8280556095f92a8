// Stand-in for the Android framework: Android.Support.V4.Widget pull-to-refresh layout.
using System;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.Widget
{
    /// <summary>Raises Refresh when the user pulls down; Refreshing shows the progress indicator.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public event EventHandler Refresh;

        public virtual bool Refreshing { get; set; }

        /// <summary>The user's pull: shows the indicator and raises Refresh.</summary>
        internal void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
