/*
 * Lets the user choose checklists for My Checklists, filtered by one location. OnCreate picks a
 * starting location, applies it to AddMyChecklistAdapter and binds. Tapping the filter opens
 * TreeLookupActivity for a single location, and OnActivityResult applies that choice and remembers
 * it in settings. The Save menu item writes the adapter's checklist ids through
 * ChecklistEntityUtilities and returns Ok to the parent, while the up arrow and the back button
 * close without saving. The location helpers walk the ParentId chain to build the lookup's initial
 * navigation path and to find the single root location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using PrineVan.Core.Configuration.Expressions;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Mobile.Droid.Adapters.MainViews;
using PrineVan.Mobile.Droid.Controls.Form;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Mobile.Hub.Configuration.Models;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Expressions;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(ParentActivity = typeof(MyChecklistsManageActivity), Label = "@string/My_Checklist_Add_Checklist")]
    public class MyChecklistsAddActivity : BaseActivity
    {
        public const string ACTIVITY_KEY = "MyChecklistsAddActivity";

        protected override string ActivityKey => ACTIVITY_KEY;

        /// <summary>
        /// Null when no stored location resolves and there is no single root location.
        /// </summary>
        protected LocationEntity SelectedLocation { get; private set; }

        protected AddMyChecklistAdapter Adapter { get; private set; }
        protected TextView LocationFilterTextView { get; private set; }

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);

            this.SetContentView(Resource.Layout.MyChecklistsAddChecklistView);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled (true);
            SupportActionBar.SetDisplayShowHomeEnabled (true);
            SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.ic_action_back);

            var myChecklistsLocationFilter = FindViewById<RelativeLayout> (Resource.Id.LayoutLocationFilter);
            LocationFilterTextView = FindViewById<TextView> (Resource.Id.TxtLocationFilter);
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.RecyclerViewMyChecklists);

            myChecklistsLocationFilter.Click += LocationFilter_Click;

            if (VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
            {
                int selectedLocationId;

                // Lookup order is the last location chosen on this screen, then the primary
                // location setting. A stored id with no matching row leaves SelectedLocation null.
                if (VelocityApplication.Context.Settings.TryGetIntegerValue("LastUsedMyChecklistLocationId", out selectedLocationId))
                {
                    SelectedLocation = Repository.GetSingle<LocationEntity, int>(selectedLocationId);
                }
                else if (VelocityApplication.Context.Settings.TryGetIntegerValue("PrimaryLocation", out selectedLocationId))
                {
                    SelectedLocation = Repository.GetSingle<LocationEntity, int>(selectedLocationId);
                }

                // A missing, inactive or archived choice falls back to the single root location.
                // If there isn't exactly one root, the previous value is kept, inactive or not.
                if (SelectedLocation == null || !SelectedLocation.Active || SelectedLocation.Archived)
                {
                    var rootLocation = GetRootLocation();

                    if (rootLocation != null)
                    {
                        SelectedLocation = rootLocation;
                    }
                }
            }

            if (SelectedLocation != null)
            {
                LocationFilterTextView.Text = SelectedLocation.Location;
            }

            recyclerView.SetLayoutManager(new LinearLayoutManager(this));

            Adapter = new AddMyChecklistAdapter();
            // Filters are applied before the first DataBind so the initial list already reflects
            // SelectedLocation, which may be null.
            Adapter.ApplyFilters(SelectedLocation);
            Adapter.DataBind();

            recyclerView.SetAdapter(Adapter);
        }

        protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult (requestCode, resultCode, data);

            // Only an Ok result for this screen's tree lookup request code is handled; a cancelled
            // lookup keeps the current filter.
            if (requestCode == ActivityResultRequestCodes.TreeLookupRequest && resultCode == Result.Ok)
            {
                var selectedLocationIds = data.GetStringArrayExtra ("SelectedNodeIds");

                // Exactly one id is accepted, matching the MinimumItems and MaximumItems of 1 sent
                // in AddExtraIntentValues. A non-numeric id, or one with no matching row, is
                // ignored.
                if (selectedLocationIds != null && selectedLocationIds.Length == 1) 
                {
                    int locationId;

                    if (int.TryParse(selectedLocationIds [0], out locationId)) 
                    {
                        SelectedLocation = Repository.GetSingle<LocationEntity, int>(locationId);

                        if (SelectedLocation != null)
                        {
                            Adapter.ApplyFilters (SelectedLocation);
                            Adapter.Rebind ();
                            LocationFilterTextView.Text = SelectedLocation.Location;

                            if (VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
                            {
                                // The choice is saved only here, so the next visit starts on it
                                // even if the user leaves without saving.
                                VelocityApplication.Context.Settings.SetIntegerValue ("LastUsedMyChecklistLocationId", SelectedLocation.LocationId);
                            }
                        }
                    }
                } 
            }
        }

        public override void OnBackPressed ()
        {
            // Normally, the system default behavior is for the device back button to function like the Android back
            // arrow in the action bar. Instead, pressing the back button should revert all changes made to My Checklists
            // by using the upward navigation arrow.
			ReturnToParentActivity();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Added without an explicit id, so the item's ItemId is 0, which is the case
            // OnOptionsItemSelected matches.
            menu.Add(Resources.GetText(Resource.String.User_Changes_Save)).SetShowAsAction(ShowAsAction.Always);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case 0:
                    // Save changes and navigate back to the parent.
                    PersistMyChecklists();
                    SetResult(Result.Ok);
                    ReturnToParentActivity();
                    return true;
                case Android.Resource.Id.Home:
                    // Don't save any changes and navigate back to the parent.
                    ReturnToParentActivity();
                    return true;
                default:
                    return false;
            }
        }

		private void ReturnToParentActivity ()
		{
			Finish ();
			// Slides in from the left and out to the right, the reverse of the transition used
			// when opening the lookup.
			OverridePendingTransition (Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
		}

        private void PersistMyChecklists ()
        {
            if (Adapter != null && Adapter.MyChecklistIds != null)
            {
                var originalMyChecklists = ChecklistEntityUtilities.GetMyChecklistIds (VelocityApplication);
                var updatedMyChecklists = Adapter.MyChecklistIds;

                // The usage event fires only when there was no original list or the count grew.
                // For example, going from 3 to 4 ids logs it, while swapping one id for another at
                // 3 does not. The update is written either way.
                if (originalMyChecklists == null || updatedMyChecklists.Count > originalMyChecklists.Count)
                {
                    UserActions.RecordApplicationEvent("Added Checklist to My Checklist list");
                }

                ChecklistEntityUtilities.UpdateMyChecklists (VelocityApplication, Adapter.MyChecklistIds);
            }
        }

        private void LocationFilter_Click (object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(TreeLookupActivity));
            AddExtraIntentValues (intent);

            // Register configuration related items and pass extra IDs of items to Activities via Intent.
            var predicateExpression = new ModelFieldPredicateExpression[] {
                new ModelFieldPredicateExpression(new ModelFieldPath ("Location", "Active"), PredicateOperator.Equal, new LiteralValueConfigurationExpression<object> (true)),
                new ModelFieldPredicateExpression(new ModelFieldPath ("Location", "Archived"), PredicateOperator.Equal, new LiteralValueConfigurationExpression<object> (false))
            };

            var sortClauses = new ModelFieldSortClause[] {
                new ModelFieldSortClause(new ModelFieldPath ("Location", "Title"), new LiteralValueConfigurationExpression<bool>(true))
            };

            // Registered before StartActivityForResult so both items are in place when the lookup
            // screen starts.
            VelocityApplication.ApplicationItemsHolder.RegisterItem<IFormRelationshipLookup>("TreeRelationshipLookup", new RelationshipLookup(predicateExpression, sortClauses));
            VelocityApplication.ApplicationItemsHolder.RegisterItem<IConfigurationContext>("TreeConfigurationContext", new ApplicationConfigurationContext());

            // This request code is the one OnActivityResult checks for.
            StartActivityForResult (intent, ActivityResultRequestCodes.TreeLookupRequest);
            OverridePendingTransition (Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
        }

        /// <summary>
        /// Virtual so a subclass can add or change extras. MinimumItems and MaximumItems of 1 ask
        /// the lookup for exactly one item.
        /// </summary>
        protected virtual void AddExtraIntentValues (Intent intent)
        {
            intent.PutExtra("MinimumItems", 1);
            intent.PutExtra("MaximumItems", 1);

            intent.PutExtra ("AdapterKey", "LocationAdapter");
            intent.PutExtra ("RelationshipEntityName", "Location");

            if (SelectedLocation != null)
            {
                // Marks the current location as selected and sends its ancestor path so the tree
                // can open at that point.
                intent.PutExtra("SelectedNodeIds", new string[] { SelectedLocation.LocationId.ToString () } );
                intent.PutExtra("InitialNavigationNodeIdStack", BuildInitialNavigationNodeIdStack (SelectedLocation).ToArray());
            }

            var rootLocation = GetRootLocation ();

            if (rootLocation != null)
            {
                // Sent only when exactly one non-archived root exists, as GetRootLocation decides.
                intent.PutExtra("SingleRootTreeId", rootLocation.LocationId.ToString ());
            }
        }

        /// <summary>
        /// Returns the ancestor ids of node, root first, without node itself; a root node instead
        /// yields just its own id. For example, take location 7 with parent 4, whose parent is 1
        /// with no parent: the loop inserts 4 and then 1 at the front, giving ["1", "4"].
        /// </summary>
        protected IEnumerable<string> BuildInitialNavigationNodeIdStack (LocationEntity node)
        {
            var stack = new List<string> ();

            int? nodeId = node.ParentId;

            if (!nodeId.HasValue)
            {
                stack.Insert (0, node.LocationId.ToString());
                return stack;
            }

            while (nodeId.HasValue)
            {
                var parent = Repository.GetSingle<LocationEntity, int> (nodeId.Value);

                if (parent == null)
                {
                    // A parent id with no matching row ends the walk, leaving only the ancestors
                    // found so far.
                    break;
                }

                stack.Insert (0, parent.LocationId.ToString());
                nodeId = parent.ParentId;
            }

            return stack;
        }

        /// <summary>
        /// Returns the location that has no parent and is not archived, but only when exactly one
        /// matches; zero or several give null. Active is not part of this filter.
        /// </summary>
        protected LocationEntity GetRootLocation ()
        {
            var rootNodePredicateExpressions = new IEntityPredicateExpression[] {
                new EntityPredicateExpression<LocationEntity>(location => location.ParentId == null),
                new EntityPredicateExpression<LocationEntity>(location => !location.Archived)
            };

            var locations = Repository.GetCollection<LocationEntity>(rootNodePredicateExpressions);

            if (locations != null && locations.Count == 1)
            {
                return locations.ElementAt(0);
            }

            return null;
        }
    }
}
