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
    /// One screen. It keeps its intent, window, focused view and result; the ActivityManagerService
    /// creates it, calls the lifecycle methods and acts on StartActivity, Finish and the result. The
    /// base lifecycle methods tell the application's lifecycle callbacks, as Android 9 does.
    /// </summary>
    public class Activity : ContextThemeWrapper
    {
        private Window window;

        /// <summary>Set by Finish and when the activity is destroyed.</summary>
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
            ActivityManagerService.Finish(this);
        }

        public virtual void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>Runs the action at once when called on the UI thread, else queues it there.</summary>
        public virtual void RunOnUiThread(Action action)
        {
            if (MainThread.IsCurrent)
            {
                action();
            }
            else
            {
                MainThread.Post(action);
            }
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
            ActivityManagerService.Start(this, intent, requestCode);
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
            Application.Current?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected internal virtual void OnDestroy()
        {
            Application.Current?.Dispatch(c => c.OnActivityDestroyed(this));
        }

        protected internal virtual void OnPause()
        {
            Application.Current?.Dispatch(c => c.OnActivityPaused(this));
        }

        protected internal virtual void OnResume()
        {
            Application.Current?.Dispatch(c => c.OnActivityResumed(this));
        }

        protected internal virtual void OnStart()
        {
            Application.Current?.Dispatch(c => c.OnActivityStarted(this));
        }

        protected internal virtual void OnStop()
        {
            Application.Current?.Dispatch(c => c.OnActivityStopped(this));
        }
    }
}
