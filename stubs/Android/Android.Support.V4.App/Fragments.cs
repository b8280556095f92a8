// Stand-in for the Android framework: Android.Support.V4.App activities with fragments, fragments and dialog fragments.
using System.Collections.Generic;
using Android.App;
using Android.Content;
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

    /// <summary>A part of an activity's screen; the host creates its view and adds it to its container.</summary>
    public class Fragment : Java.Lang.Object
    {
        /// <summary>The activity the fragment was committed to.</summary>
        internal FragmentActivity Host;

        /// <summary>The id of the view that holds the fragment's view; 0 for a dialog fragment.</summary>
        internal int ContainerViewId;

        internal string Tag;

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

    /// <summary>A fragment that shows a dialog, made by OnCreateDialog when the host shows the fragment.</summary>
    public class DialogFragment : Fragment
    {
        public virtual void Dismiss()
        {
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
    }

    /// <summary>Adds and replaces fragments; the changes are made at Commit, in order.</summary>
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
            lock (manager.Fragments)
            {
                foreach (KeyValuePair<Fragment, bool> operation in operations)
                {
                    Fragment fragment = operation.Key;
                    if (operation.Value)
                    {
                        manager.Fragments.RemoveAll(f => f.ContainerViewId == fragment.ContainerViewId);
                    }
                    fragment.Host = manager.Activity;
                    manager.Fragments.Add(fragment);
                }
            }
            operations.Clear();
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
        /// <summary>Asks the user for permissions; the host answers through the activity's OnRequestPermissionsResult.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
        }
    }
}
