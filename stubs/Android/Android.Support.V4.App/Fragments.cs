// Stand-in for the Android framework: Android.Support.V4.App activities with fragments, fragments and dialog fragments.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        private FragmentManager supportFragmentManager;

        public virtual FragmentManager SupportFragmentManager => supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this));
    }

    /// <summary>A part of an activity's screen; when its transaction is applied its view is made and added to its container.</summary>
    public class Fragment : Java.Lang.Object
    {
        /// <summary>The activity the fragment was committed to.</summary>
        internal FragmentActivity Host;

        /// <summary>The id of the view that holds the fragment's view; 0 for a dialog fragment.</summary>
        internal int ContainerViewId;

        internal string Tag;

        /// <summary>The view made by OnCreateView, in its container.</summary>
        internal View ContentView;

        public virtual FragmentActivity Activity => Host;

        public virtual Context Context => Host;

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(Host);

        public virtual Resources Resources => Host?.Resources;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }
    }

    /// <summary>A fragment that shows a dialog, made by OnCreateDialog when the fragment is added.</summary>
    public class DialogFragment : Fragment
    {
        /// <summary>The dialog made by OnCreateDialog.</summary>
        internal Dialog ShownDialog;

        public virtual void Dismiss()
        {
            ShownDialog?.Close();
            if (Host != null)
            {
                lock (Host.SupportFragmentManager.Fragments)
                {
                    Host.SupportFragmentManager.Fragments.Remove(this);
                }
            }
        }

        /// <summary>As Android's default: a plain dialog for the activity.</summary>
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity, 0);
        }

        /// <summary>Adds the fragment to the manager under the tag.</summary>
        public virtual void Show(FragmentManager manager, string tag)
        {
            manager.BeginTransaction().Add(this, 0, tag).Commit();
        }
    }

    /// <summary>The fragments of one activity, in the order they were added.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Activity;
        internal readonly List<Fragment> Fragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        public virtual FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        /// <summary>
        /// Applies a committed transaction on the main thread: a replace first removes the container's
        /// fragments; a dialog fragment's dialog is made and shown, another fragment's view is made
        /// and added to its container; then OnActivityCreated.
        /// </summary>
        internal void Apply(List<KeyValuePair<Fragment, bool>> operations)
        {
            foreach (KeyValuePair<Fragment, bool> operation in operations)
            {
                Fragment fragment = operation.Key;
                if (operation.Value)
                {
                    List<Fragment> replaced;
                    lock (Fragments)
                    {
                        replaced = Fragments.Where(f => f.ContainerViewId == fragment.ContainerViewId && f != fragment).ToList();
                        Fragments.RemoveAll(replaced.Contains);
                    }
                    replaced.ForEach(f => f.ContentView?.ParentView?.RemoveView(f.ContentView));
                }
                fragment.Host = Activity;
                lock (Fragments)
                {
                    Fragments.Add(fragment);
                }
                LayoutInflater inflater = LayoutInflater.From(Activity);
                if (fragment is DialogFragment dialogFragment)
                {
                    dialogFragment.ShownDialog = dialogFragment.OnCreateDialog(null);
                    View view = dialogFragment.OnCreateView(inflater, null, null);
                    if (view != null)
                    {
                        dialogFragment.ShownDialog.SetContentView(view);
                    }
                    dialogFragment.OnActivityCreated(null);
                    dialogFragment.ShownDialog.Show();
                }
                else
                {
                    ViewGroup container = Activity.FindViewById(fragment.ContainerViewId) as ViewGroup;
                    fragment.ContentView = fragment.OnCreateView(inflater, container, null);
                    if (fragment.ContentView != null)
                    {
                        container?.AddView(fragment.ContentView);
                    }
                    fragment.OnActivityCreated(null);
                }
            }
        }
    }

    /// <summary>Adds and replaces fragments; Commit hands the changes, in order, to the main thread.</summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<KeyValuePair<Fragment, bool>> operations = new List<KeyValuePair<Fragment, bool>>();

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public virtual FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return Add(fragment, containerViewId, null);
        }

        /// <summary>Removes the fragments in the container, then adds this one.</summary>
        public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            fragment.ContainerViewId = containerViewId;
            operations.Add(new KeyValuePair<Fragment, bool>(fragment, true));
            return this;
        }

        public virtual FragmentTransaction SetCustomAnimations(int enter, int exit)
        {
            return this;
        }

        public virtual int Commit()
        {
            List<KeyValuePair<Fragment, bool>> committed = operations.ToList();
            operations.Clear();
            MainThread.Post(() => manager.Apply(committed));
            return -1;
        }

        internal FragmentTransaction Add(Fragment fragment, int containerViewId, string tag)
        {
            fragment.ContainerViewId = containerViewId;
            fragment.Tag = tag;
            operations.Add(new KeyValuePair<Fragment, bool>(fragment, false));
            return this;
        }
    }

    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        /// <summary>Asks the user for permissions; the phone's answer (shown among what leaves the app) comes back on the main thread.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Permission[] answers = Android.Support.V4.Content.RuntimePermissions.Answer(permissions);
            lock (ActivityManagerService.HandedOut)
            {
                ActivityManagerService.HandedOut.Add("permission request: " + string.Join(", ", permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))) + (answers.All(a => a == Permission.Granted) ? " (granted)" : " (denied)"));
            }
            MainThread.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions, answers));
        }
    }
}
