/*
 * Supplies the tree lookup list for location entities. When the base fragment sets itself up, it
 * calls GetLookupAdapter, which builds a LocationAdapter from the hosting activity's lookup,
 * configuration context and already selected node ids.
 */
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Hub.Orm.Entities;
using Fragment = Android.Support.V4.App.Fragment;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public class LocationTreeLookupListFragment : TreeLookupListFragment<LocationEntity>
    {
        protected override LookupTreeAdapter<LocationEntity> GetLookupAdapter(Context context, object parentId, bool selectable)
        {
            // parentId is null at the top level; otherwise it is the id on top of the activity's
            // navigation stack.
            return new LocationAdapter(context, this.TreeLookupActivity.Lookup, this.TreeLookupActivity.ConfigurationContext, parentId, selectable, TreeLookupActivity.SelectedNodeIds);
        }
    }
}
