/*
 * Shows one level of a hierarchical lookup as a scrolling list, with a header for the parent node
 * being browsed. The level comes from the top of the hosting activity's navigation id stack.
 * Expanding a node pushes its id and swaps in a new fragment, which reads that id when it starts.
 * Selections and deselections are forwarded to the activity, which holds the selected ids; with a
 * maximum of exactly one, a selection is submitted at once. The views bound in OnCreateView must
 * exist before OnActivityCreated wires up the adapter.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Widget;
using System.Linq;
using Android.Views;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Hub.Orm.Entities;
using Fragment = Android.Support.V4.App.Fragment;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public abstract class TreeLookupListFragment<T> : Fragment
    {
        private RecyclerView treeRecyclerView;
        private LinearLayout treeParentContainer;
        private TextView treeParentTextView;
        private ImageView treeParentCheckbox;

        /// <summary>
        /// Subclasses return the adapter for their entity type; parentId is null for the top level.
        /// </summary>
        protected abstract LookupTreeAdapter<T> GetLookupAdapter(Context context, object parentId, bool selectable);

        protected TreeLookupActivity TreeLookupActivity { get; private set; }

        protected string RelationshipContainerName { get; set; }

        protected LookupTreeAdapter<T> LookupTreeAdapter { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.tree_lookup_list_container, container, false);

            this.treeRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.TreeLookupRecyclerView);
            this.treeParentContainer = view.FindViewById<LinearLayout>(Resource.Id.TreeParentItemContainer);
            this.treeParentTextView = view.FindViewById<TextView>(Resource.Id.TreeParentTextView);
            this.treeParentCheckbox = view.FindViewById<ImageView>(Resource.Id.TreeParentCheckbox);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The as cast leaves TreeLookupActivity null under any other host activity, and then
            // none of the setup below runs.
            this.TreeLookupActivity = this.Activity as TreeLookupActivity;

            if (this.TreeLookupActivity != null)
            {
                if (this.TreeLookupActivity.Intent != null)
                {
                    this.RelationshipContainerName = this.TreeLookupActivity.Intent.GetStringExtra("ContainerName");
                }

                // An empty stack means the top level, so parentId stays null.
                object parentId = null;
                if (this.TreeLookupActivity.NavigationNodeIdStack.Any())
                {
                    parentId = this.TreeLookupActivity.NavigationNodeIdStack.Peek();
                }

                var layoutManager = new LinearLayoutManager(this.TreeLookupActivity);

                this.LookupTreeAdapter = this.GetLookupAdapter(this.TreeLookupActivity, parentId, this.TreeLookupActivity.CurrentLevelSelectable);

                this.LookupTreeAdapter.NodeSelected += OnNodeSelected;
                this.LookupTreeAdapter.NodeDeselected += OnNodeDeselected;
                this.LookupTreeAdapter.NodeExpanded += OnNodeExpanded;

                this.LookupTreeAdapter.MinimumItems = this.TreeLookupActivity.MinimumItems;
                this.LookupTreeAdapter.MaximumItems = this.TreeLookupActivity.MaximumItems;

                this.LookupTreeAdapter.DataBind();

                this.treeRecyclerView.SetLayoutManager(layoutManager);
                this.treeRecyclerView.SetAdapter(this.LookupTreeAdapter);
                this.treeRecyclerView.AddOnScrollListener(new InfiniteRecyclerViewOnScrollListener(layoutManager, 5));
                this.treeRecyclerView.AddItemDecoration(new HorizontalDividerItemDecoration(this.Activity));

                if (parentId != null)
                {
                    // The parent is looked up only below the top level; a null result takes the
                    // else branch further down.
                    T parentNode = this.LookupTreeAdapter.GetParentById(parentId);

                    if (parentNode != null)
                    {
                        this.treeParentTextView.Text = this.LookupTreeAdapter.GetNodeDisplayName(parentNode);
                        string taggedTreeParentCheckbox = this.LookupTreeAdapter.GetIdByNode(parentNode).ToString();
                        // Ids are compared as strings, so the header is checked when any selected
                        // id's ToString matches the parent's; resource 0 clears the image.
                        this.treeParentCheckbox.SetImageResource(this.TreeLookupActivity.SelectedNodeIds.Select(n => n.ToString()).Contains(taggedTreeParentCheckbox) ? Resource.Drawable.check_green : 0);

                        if (this.TreeLookupActivity.ParentSelectable)
                        {
                            treeParentTextView.Clickable = true;
                            this.treeParentTextView.Click += (a, b) =>
                            {
                                // single select
                                if (TreeLookupActivity.MaximumItems != null && TreeLookupActivity.MaximumItems.Value <= 1)
                                {
                                    // With a maximum of one or less, a tap always counts as a
                                    // selection; OnNodeSelected submits only when the maximum is
                                    // exactly one.
                                    this.OnNodeSelected(this.treeParentTextView, new LookupTreeAdapter<T>.LookupTreeEventArgs(parentNode));
                                }
                                else
                                {
                                    // An empty checkbox image means the parent was not selected,
                                    // so this tap selects it. The image is flipped before the
                                    // activity is told.
                                    bool parentSelected = treeParentCheckbox.Drawable == null;

                                    treeParentCheckbox.SetImageResource(parentSelected ? Resource.Drawable.check_green : 0);

                                    if (parentSelected)
                                    {
                                        this.OnNodeSelected(this.treeParentTextView, new LookupTreeAdapter<T>.LookupTreeEventArgs(parentNode));
                                    }
                                    else
                                    {
                                        this.OnNodeDeselected(this.treeParentTextView, new LookupTreeAdapter<T>.LookupTreeEventArgs(parentNode));
                                    }
                                }
                            };
                        }
                    }
                    else
                    {
                        // When the parent is not found, the view moves up while the stack is
                        // deeper than the tree's fixed root, which is one level for a single-root
                        // tree and none otherwise. For example, a single-root tree with one id on
                        // the stack hides the list instead.
                        if (this.TreeLookupActivity.NavigationNodeIdStack.Count() > (this.TreeLookupActivity.SingleRootTree ? 1 : 0))
                        {
                            this.TreeLookupActivity.TriggerMoveUpTree();
                        }
                        else
                        {
                            this.treeParentContainer.SetVisible(false); // hide the header...
                            this.treeRecyclerView.SetVisible(false);
                        }
                    }
                }
                else
                {
                    // At the top level only the header text view is hidden; its container and
                    // checkbox stay.
                    this.treeParentTextView.SetVisible(false);
                }
            }
        }

        /// <summary>
        /// Draws a divider under each laid-out child except the last, spanning the list's width
        /// inside its padding.
        /// </summary>
        private class HorizontalDividerItemDecoration : RecyclerView.ItemDecoration
        {
            private Drawable divider;

            public HorizontalDividerItemDecoration(Context context)
            {
                divider = ContextCompat.GetDrawable(context, Resource.Drawable.list_divider);
            }

            public override void OnDrawOver(Android.Graphics.Canvas cValue, RecyclerView parent, RecyclerView.State state)
            {
                var left = parent.PaddingLeft;
                var right = parent.Width - parent.PaddingRight;

                var childCount = parent.ChildCount;
                // Stopping at childCount - 1 leaves no divider after the last attached child.
                for (int i = 0; i < childCount - 1; i++)
                {
                    var child = parent.GetChildAt(i);

                    var @params = (RecyclerView.LayoutParams)child.LayoutParameters;

                    // The divider starts below the child's bottom margin; for example, a bottom of
                    // 120, a margin of 8 and a divider height of 2 give bounds 128 to 130.
                    var top = child.Bottom + @params.BottomMargin;
                    var bottom = top + divider.IntrinsicHeight;

                    divider.SetBounds(left, top, right, bottom);
                    divider.Draw(cValue);
                }
            }
        }

        /// <summary>
        /// Records the node id with the activity. With a maximum of exactly one, the selection is
        /// submitted straight away.
        /// </summary>
        public virtual void OnNodeSelected(object sender, LookupTreeAdapter<T>.LookupTreeEventArgs e)
        {
            this.TreeLookupActivity.AddSelectedNode(this.LookupTreeAdapter.GetIdByNode(e.Item));

            if (this.TreeLookupActivity.MaximumItems != null && this.TreeLookupActivity.MaximumItems.Value == 1)
            {
                this.TreeLookupActivity.SubmitSelectNodes();
            }
        }

        public virtual void OnNodeDeselected(object sender, LookupTreeAdapter<T>.LookupTreeEventArgs e)
        {
            this.TreeLookupActivity.RemoveSelectedNode(this.LookupTreeAdapter.GetIdByNode(e.Item));
        }

        public virtual void OnNodeExpanded(object sender, LookupTreeAdapter<T>.LookupTreeEventArgs e)
        {
            // The pushed id becomes the parentId of the fragment created below, which reads the
            // top of the stack in OnActivityCreated.
            this.TreeLookupActivity.NavigationNodeIdStack.Push(this.LookupTreeAdapter.GetIdByNode(e.Item));

            var nextTreeListFragment = RelationshipFragmentUtilities.GetTreeLookupListFragmentByEntityName(this.TreeLookupActivity.RelationshipEntityName);

            // The replacement slides in from the right to show that the user is moving one level
            // deeper.
            TreeLookupActivity.SupportFragmentManager
                .BeginTransaction()
                .SetCustomAnimations(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left)
                .Replace(Resource.Id.contents_frame, nextTreeListFragment)
                .Commit();
        }
    }
}
