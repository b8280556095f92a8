/*
 * Hosts a tree-browsing lookup. OnCreate reads item limits, the starting path and earlier
 * selections from the launching intent, takes the lookup and configuration context from the shared
 * application items holder, then adds the list fragment for the entity. NavigationNodeIdStack
 * holds the path of node ids from the root down, and public members expose it along with the
 * selection flags and chosen ids. Back, the toolbar home button and TriggerMoveUpTree all step up
 * one level and rebuild the fragment, or cancel and finish once the stack is at its floor.
 * Submitting returns the chosen ids as text in an OK result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Activities.Form
{
    [Activity(ParentActivity = typeof(FormActivity))]
    public class TreeLookupActivity : BaseActivity
    {
        public const string ACTIVITY_KEY = "TreeLookupActivity";
        /// <summary>
        /// Ids chosen so far. The list is replaced outright when the intent supplies ids or when a
        /// single-item limit drops an earlier pick, so a reference taken earlier from
        /// SelectedNodeIds can point to a list no longer in use.
        /// </summary>
        private IList<object> selectedNodeIds;

        protected override string ActivityKey { get { return ACTIVITY_KEY; } }

        /// <summary>
        /// Node ids from the root down to the level being browsed; Count is the depth and is
        /// compared with MinimumSelectionLevel.
        /// </summary>
        public Stack<object> NavigationNodeIdStack { get; private set; }

        public string RelationshipEntityName { get; private set; }

        /// <summary>
        /// Null unless the intent gives a positive value.
        /// </summary>
        public virtual int? MinimumItems { get; private set; }

        public virtual int? MaximumItems { get; private set; }

        /// <summary>
        /// Depth from which nodes may be selected; the default of 0 makes every level selectable.
        /// </summary>
        public virtual int MinimumSelectionLevel { get; private set; }

        /// <summary>
        /// True when the intent names a single root id. The root then stays on the stack as a floor
        /// that back navigation will not pop.
        /// </summary>
        public bool SingleRootTree { get; private set; }

        /// <summary>
        /// Example: with MinimumSelectionLevel 2 and two ids on the stack, 2 &gt;= 2, so the node
        /// being browsed can be selected.
        /// </summary>
        public virtual bool ParentSelectable { get { return NavigationNodeIdStack.Count >= MinimumSelectionLevel; } }

        /// <summary>
        /// One deeper than the stack: with one id on the stack and a minimum of 2, 1 + 1 &gt;= 2,
        /// so items at this level are selectable.
        /// </summary>
        public virtual bool CurrentLevelSelectable { get { return NavigationNodeIdStack.Count + 1 >= MinimumSelectionLevel; } }

        public IEnumerable<Object> SelectedNodeIds { get { return selectedNodeIds; } }

        public IFormRelationshipLookup Lookup { get; private set; }

        public IConfigurationContext ConfigurationContext { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Created before the intent is read so later code can count and pop even when Intent
            // is null.
            NavigationNodeIdStack = new Stack<Object>();
            selectedNodeIds = new List<Object>();

            SetContentView(Resource.Layout.tree_lookup_activity);

            var toolbar = (Toolbar)FindViewById(Resource.Id.toolbar_widget);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.navbar_arrow_back);
            
            if (Intent != null)
            {
                // A default of -1 and the > 0 test leave the limit null when it is absent, zero or
                // negative.
                var minItems = Intent.GetIntExtra("MinimumItems", -1);
                if (minItems > 0)
                {
                    MinimumItems = minItems;
                }

                var maxItems = Intent.GetIntExtra("MaximumItems", -1);
                if (maxItems > 0)
                {
                    MaximumItems = maxItems;
                }

                // These objects come from the shared items holder under fixed keys rather than
                // from intent extras.
                Lookup = VelocityApplication.ApplicationItemsHolder.RetrieveItem<IFormRelationshipLookup>("TreeRelationshipLookup");
                ConfigurationContext = VelocityApplication.ApplicationItemsHolder.RetrieveItem<IConfigurationContext>("TreeConfigurationContext");
                MinimumSelectionLevel = Intent.GetIntExtra("MinimumSelectionLevel", 0);
                RelationshipEntityName = Intent.GetStringExtra("RelationshipEntityName");

                // Ids arrive as strings, so stored selections start out as strings.
                var ids = Intent.GetStringArrayExtra("SelectedNodeIds");
                if (ids != null)
                {
                    selectedNodeIds = new List<Object>(ids);
                }

                // With exactly one earlier selection, the saved path is restored so browsing
                // reopens at that node's level; zero or several selections start at the top.
                if (selectedNodeIds.Count == 1)
                {
                    var idStack = Intent.GetStringArrayExtra("InitialNavigationNodeIdStack");
                    foreach (var id in idStack) { NavigationNodeIdStack.Push(id); }
                }

                // A named root becomes the starting level only when nothing else has placed the
                // user in the tree, but SingleRootTree is set either way.
                var singleRootId = Intent.GetStringExtra("SingleRootTreeId");
                if (!string.IsNullOrEmpty(singleRootId))
                {
                    SingleRootTree = true;
                    if (!selectedNodeIds.Any() && !NavigationNodeIdStack.Any())
                    {
                        NavigationNodeIdStack.Push(singleRootId);
                    }
                }
            }

            SupportActionBar.Title = GetActionBarTitleByRelationshipEntityName(RelationshipEntityName);

            // Null means no list fragment exists for this entity, and the content frame stays
            // empty.
            var fragment = RelationshipFragmentUtilities.GetTreeLookupListFragmentByEntityName(RelationshipEntityName);
            if (fragment != null)
            {
                SupportFragmentManager.BeginTransaction()
                                      .Add(Resource.Id.contents_frame, fragment)
                                      .Commit();
            }
            
        }

        /// <summary>
        /// Lets other code step up one level exactly as the back button does.
        /// </summary>
        public void TriggerMoveUpTree()
        {
            HandleBackNavigation();
        }

        public override void OnBackPressed()
        {
            HandleBackNavigation();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                HandleBackNavigation();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Duplicates are ignored. With MaximumItems of 1 the list is emptied first, so a new pick
        /// replaces the old one; for any other maximum the id is simply appended.
        /// </summary>
        public void AddSelectedNode(object nodeId)
        {
            if (!selectedNodeIds.Contains(nodeId))
            {
                if (MaximumItems.HasValue)
                {
                    if (MaximumItems.Value == 1)
                    {
                        selectedNodeIds = new List<Object>();
                    }
                }
                selectedNodeIds.Add(nodeId);
            }
        }

        public void RemoveSelectedNode(object nodeId)
        {
            if (selectedNodeIds.Contains(nodeId))
            {
                selectedNodeIds.Remove(nodeId);
            }
        }

        /// <summary>
        /// Does nothing when nothing is selected, so the activity stays open. Otherwise the ids go
        /// back as a string array under the same SelectedNodeIds key that the intent used.
        /// </summary>
        public void SubmitSelectNodes()
        {
            if (selectedNodeIds.Count > 0)
            {
                var resultIntent = new Intent();

                var converter = new TextDataConverter<Object>();
                resultIntent.PutExtra("SelectedNodeIds", SelectedNodeIds.Select(id => id.ToText()).ToArray());

                SetResult(Result.Ok, resultIntent);
                ReturnToParentActivity();
            }
        }

        /// <summary>
        /// The floor is 1 in a single-root tree and 0 otherwise. Example: a single-root stack of
        /// [root, A] pops A and shows a freshly built fragment; a stack of only [root] cancels the
        /// lookup.
        /// </summary>
        private void HandleBackNavigation()
        {
            if (NavigationNodeIdStack.Count() > (SingleRootTree ? 1 : 0))
            {
                NavigationNodeIdStack.Pop();

                var fragment = RelationshipFragmentUtilities.GetTreeLookupListFragmentByEntityName(RelationshipEntityName);
                SupportFragmentManager.BeginTransaction()
                                      .SetCustomAnimations(Resource.Animation.slide_up_left_in, Resource.Animation.slide_up_left_out)
                                      .Replace(Resource.Id.contents_frame, fragment)
                                      .Commit();
            }
            else
            {
                SetResult(Result.Canceled);
                ReturnToParentActivity();
            }

            
        }

        /// <summary>
        /// OverridePendingTransition is called right after Finish so the slide animation applies to
        /// this activity's exit.
        /// </summary>
        private void ReturnToParentActivity()
        {
            Finish();
            OverridePendingTransition(Resource.Animation.slide_up_left_in, Resource.Animation.slide_up_left_out);
        }

        /// <summary>
        /// Matching ignores case. Only "location" gets its own title; every other entity name uses
        /// the forms title.
        /// </summary>
        private string GetActionBarTitleByRelationshipEntityName(string relationshipEntityName)
        {
            var lookupTitle = string.Empty;
            switch (relationshipEntityName.ToLowerInvariant())
            {
                case "location":
                    lookupTitle = Resources.GetString(Resource.String.tree_lookup_locations);
                    break;

                default:
                    lookupTitle = Resources.GetString(Resource.String.tree_lookup_forms);
                    break;
            }
            return lookupTitle;
        }
    }
}
