// Stand-in for the Android framework: Android.App activity and its results.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Ok = -1,
        Canceled = 0
    }

    /// <summary>
    /// One screen. It keeps its intent, window, focused view and result; the host creates it,
    /// calls the lifecycle methods and acts on StartActivity, Finish and the result.
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        private Window window;

        /// <summary>Set by Finish; the host then destroys the activity and delivers the result.</summary>
        internal bool Finishing;

        internal Result ResultCode = Result.Canceled;

        internal Intent ResultData;

        /// <summary>The view that has the focus, kept by View.RequestFocus and View.ClearFocus.</summary>
        internal View FocusedView;

        public virtual Application Application => Application.Current;

        public virtual View CurrentFocus => FocusedView;

        public virtual Intent Intent { get; set; }

        public virtual ScreenOrientation RequestedOrientation { get; set; }

        public virtual Window Window => window ?? (window = new Window(this));

        public virtual IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);

        public virtual View FindViewById(int id)
        {
            return Window.DecorView.Find(id);
        }

        public virtual T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public virtual void Finish()
        {
            Finishing = true;
        }

        public virtual void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>Runs the action on the UI thread; the stand-in has no separate UI thread yet, so it runs at once.</summary>
        public virtual void RunOnUiThread(Action action)
        {
            action();
        }

        /// <summary>Sets the content from a layout resource, inflated into the window.</summary>
        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));
        }

        public virtual void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        public virtual void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
        }

        public virtual void StartActivityForResult(Type activityType, int requestCode)
        {
            StartActivityForResult(new Intent(this, activityType), requestCode);
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnDestroy()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnStop()
        {
        }
    }
}
