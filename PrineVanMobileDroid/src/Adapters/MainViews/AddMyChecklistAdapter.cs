/*
 * Lists the checklists that pass fixed filters, optionally narrowed to one location, and lets the
 * user tick which ones belong to their own list. The constructor copies the stored ids into the
 * in-memory MyChecklistIds list. Every view holder gets a reference to that same list, which it
 * reads to show or hide the check icon. On a click, the holder raises a selected or deselected
 * event, and the adapter then adds or removes the row's RootChecklistId. Call ApplyFilters before
 * DataBind so that the location filter is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Hub.Orm.Entities;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
	public partial class AddMyChecklistAdapter : BaseRecyclerViewAdapter<ChecklistEntity>
    {
		/// <summary>
		/// The row's tick state is held in whether the icon has a drawable, not in a field.
		/// </summary>
		private class AddMyChecklistViewHolder : BaseRecyclerViewViewHolder<ChecklistEntity>
        {
			EventHandler<ViewHolderEventArgs<ChecklistEntity>> checklistSelected;
			EventHandler<ViewHolderEventArgs<ChecklistEntity>> checklistDeselected;

			public event EventHandler<ViewHolderEventArgs<ChecklistEntity>> ChecklistSelected {
				add { checklistSelected += value; }
				remove { checklistSelected -= value; }
			}

			public event EventHandler<ViewHolderEventArgs<ChecklistEntity>> ChecklistDeselected {
				add { checklistDeselected += value; }
				remove { checklistDeselected -= value; }
			}

			protected IEnumerable<int> MyChecklistIds { get; private set; }
			protected TextView ChecklistSelection { get; private set; }
			protected ImageView ChecklistSelectionIcon { get; private set; }
			protected Drawable SelectedDrawable { get; private set; }

			public AddMyChecklistViewHolder (View itemView, IEnumerable<int> myChecklistIds) : base (itemView, null)
            {
				MyChecklistIds = myChecklistIds;
				ChecklistSelection = itemView.FindViewById<TextView> (Resource.Id.checklist_selection);
				ChecklistSelectionIcon = itemView.FindViewById<ImageView> (Resource.Id.checklist_selection_icon);
            }

            protected override void OnUpdateViewHolder ()
            {
                if (Item != null)
                {
					// Matches on RootChecklistId, so rows that share a root checklist show the
					// same tick.
					var isChecklistSelected = MyChecklistIds.Contains (Item.RootChecklistId);
					// Resource id 0 clears the image, which leaves the icon's Drawable null and
					// marks the row as unticked for OnClick.
					ChecklistSelectionIcon.SetImageResource (isChecklistSelected ? Resource.Drawable.checkbox_checked : 0);
					ChecklistSelection.Text = Item.Title;
                }
            }

            protected override void OnClick(View v)
            {
				// Flips the icon before raising the event. A second click therefore raises the
				// opposite event, so the visible state and the adapter's list change together.
				if (ChecklistSelectionIcon.Drawable == null)
                {
					ChecklistSelectionIcon.SetImageResource (Resource.Drawable.checkbox_checked);
					checklistSelected?.Invoke (v, new ViewHolderEventArgs<ChecklistEntity> (Item));
                }
                else
                {
					ChecklistSelectionIcon.SetImageResource (0);
					checklistDeselected?.Invoke (v, new ViewHolderEventArgs<ChecklistEntity> (Item));
                }
            }
        }
        protected override int ViewHolderLayoutResourceId
        {
            get { return Resource.Layout.row_add_my_checklist; }
        }
        protected override string AdapterLogName
        {
            get { return "Add My Checklist"; }
        }
        /// <summary>
        /// Stays null until ApplyFilters is called; while null, GetDataSource applies no location
        /// filter.
        /// </summary>
        protected LocationEntity FilteredLocation { get; private set; }
        /// <summary>
        /// Filters of the checklists that can be added: the standard published, active and not
        /// archived ones.
        /// </summary>
        protected IEnumerable<IEntityPredicateExpression> PredicateExpressions
        {
            get { return ChecklistEntityUtilities.GetStaticChecklistFilters(); }
        }
        /// <summary>
        /// Holds the ids as they were loaded; it is not updated when the user ticks or unticks
        /// rows.
        /// </summary>
        protected IEnumerable<int> PersistedMyChecklistIds { get; private set; }
		/// <summary>
		/// The list shared with every view holder; the selection handlers change it in place.
		/// </summary>
		public ICollection<int> MyChecklistIds { get; private set;}
        public AddMyChecklistAdapter()
            : base()
        {
			PersistedMyChecklistIds = ChecklistEntityUtilities.GetMyChecklistIds (VelocityApplication);
			MyChecklistIds = new List<int> ();
			// Add Ids manually so that the collection is not connected to the database
			foreach (var id in PersistedMyChecklistIds)
				MyChecklistIds.Add (id);
        }
        public void ApplyFilters (LocationEntity location)
        {
			FilteredLocation = location;
        }
        protected override BaseRecyclerViewViewHolder<ChecklistEntity> CreateViewHolder(View view)
        {
			// Passes the adapter's own list, not a copy, so ticks made in one row show when other
			// rows are rebound.
			var holder = new AddMyChecklistViewHolder (view, MyChecklistIds);
			holder.ChecklistSelected += Holder_ChecklistSelected;
			holder.ChecklistDeselected += Holder_ChecklistDeselected;
            return (holder);
        }
		void Holder_ChecklistSelected (object sender, ViewHolderEventArgs<ChecklistEntity> e)
		{
			// The Contains check keeps each id in the list at most once, so ticking twice adds
			// nothing more.
			if (e.Item != null && !MyChecklistIds.Contains (e.Item.RootChecklistId))
				MyChecklistIds.Add (e.Item.RootChecklistId);
		}
		void Holder_ChecklistDeselected (object sender, ViewHolderEventArgs<ChecklistEntity> e)
		{
			// Removes only an id that is present; an unknown id is ignored.
			if (e.Item != null && MyChecklistIds.Contains (e.Item.RootChecklistId))
				MyChecklistIds.Remove (e.Item.RootChecklistId);
		}
        protected override IEnumerable<ChecklistEntity> GetDataSource()
        {
			// The repository query already sorts by Title.
			IEnumerable<ChecklistEntity> checklists = Repository.GetCollection<ChecklistEntity> (PredicateExpressions, new EntitySortClause ("Title"));
			// Filter 
			if (checklists != null && checklists.Any () && FilteredLocation != null)
            {
				// Runs only when there are results and a location is set. The filtered sequence is
				// sorted by Title again so that rows stay in title order.
				checklists = ChecklistEntityUtilities.FilterChecklistsByLocation (checklists, FilteredLocation.LocationId).OrderBy (d => d.Title);
			}
			return (checklists);
        }
    }
}
