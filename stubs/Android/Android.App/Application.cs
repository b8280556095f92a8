// Stand-in for the Android framework: Android.App application object and services.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>The app's process-wide object; the latest one constructed is the application context.</summary>
    public class Application : ContextWrapper
    {
        internal static Application Current;

        internal readonly List<IActivityLifecycleCallbacks> LifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Current = this;
        }

        public static Context Context => Current;

        public virtual void OnCreate()
        {
        }

        public virtual void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (LifecycleCallbacks)
            {
                LifecycleCallbacks.Add(callback);
            }
        }

        /// <summary>Tells each registered lifecycle callback, in the order they were registered.</summary>
        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (LifecycleCallbacks)
            {
                callbacks = LifecycleCallbacks.ToArray();
            }
            foreach (IActivityLifecycleCallbacks callback in callbacks)
            {
                call(callback);
            }
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityDestroyed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityStarted(Activity activity);

            void OnActivityStopped(Activity activity);
        }
    }

    public abstract class Service : ContextWrapper
    {
    }

    /// <summary>A service that handles each start request on a worker thread, one at a time (run by the ActivityManagerService).</summary>
    public abstract class IntentService : Service
    {
        protected internal abstract void OnHandleIntent(Intent intent);
    }
}
