/*
 * Builds the home screen's cells of record categories with their record counts. GetDataSource
 * loads the counts for the configured forms. When the total is zero, it raises NoRecords and
 * returns an empty list. Otherwise it pads an odd number of categories with an "add new"
 * placeholder and raises RecordsFound. Each cell is colored and raised by its place in a repeating
 * cycle of four, and a click raises CategoryClicked with that cell's grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;

using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Droid.Controls;

namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
    public class HomeAdapter : BaseRecyclerViewAdapter<IRecordGrouping>
    {
        /// <summary>
        /// These are the backing delegates for the explicit event accessors. Each is checked for
        /// null before it is raised.
        /// </summary>
        EventHandler<ViewHolderEventArgs<IRecordGrouping>> categoryClicked;
        public event EventHandler<ViewHolderEventArgs<IRecordGrouping>> CategoryClicked
        {
            add
            {
                categoryClicked += value;
            }
            remove
            {
                categoryClicked -= value;
            }
        }

        EventHandler noRecords;
        public event EventHandler NoRecords
        {
            add
            {
                noRecords += value;
            }
            remove
            {
                noRecords -= value;
            }
        }

        EventHandler recordsFound;
        public event EventHandler RecordsFound
        {
            add
            {
                recordsFound += value;
            }
            remove
            {
                recordsFound -= value;
            }
        }

        protected override int ViewHolderLayoutResourceId
        {
            get { return Resource.Layout.CellHomeRecordGrouping; }
        }

        protected override string AdapterLogName
        {
            get
            {
                return "Home";
            }
        }

        #region Overridden Methods

        protected override BaseRecyclerViewViewHolder<IRecordGrouping> CreateViewHolder(View view)
        {
            return new HomeViewHolder(view);
        }
           
        protected override IEnumerable<IRecordGrouping> GetDataSource()
        {
            var categoryCounts = RecordEntityUtilities.GetCategoryCounts(VelocityApplication.Configuration.Forms).ToList();
            // The placeholder is added only after this check, so its -1 count never enters the
            // sum. A total of zero raises NoRecords and yields no cells.
            if(categoryCounts.Sum(c=>c.GetGroupingCount())==0)
            {
                if (noRecords != null)
                {
                    noRecords(this, EventArgs.Empty);
                }
                return new List<IRecordGrouping>();
            }
            
            // Makes the number of cells even: for example, 3 categories get a placeholder and
            // become 4 cells.
            if (categoryCounts.Count % 2 != 0)
            {
                categoryCounts.Add(new BasicRecordGrouping() { GroupingDisplayName = ApplicationStringProvider.GetString("Navigation_AddNew_Text") });
            }

            if (recordsFound != null)
            {
                recordsFound(this, EventArgs.Empty);
            }
            return categoryCounts;
        }

        /// <summary>
        /// A placeholder cell: GroupIdentifier stays null, its count is -1 and it has no records.
        /// HomeViewHolder recognizes it by the null identifier.
        /// </summary>
        private class BasicRecordGrouping : IRecordGrouping
        {
            public string GroupIdentifier { get; set; }

            public string GroupingDisplayName { get; set; }

            public int GetGroupingCount()
            {
                return -1;
            }

            public IEnumerable<RecordEntity> GetGroupingRecords(params string[] status)
            {
                return Enumerable.Empty<RecordEntity>();
            }

        }

        protected override void OnViewHolderViewLayoutInflated(View view, ViewGroup parent)
        {
            var parentHeight = parent.MeasuredHeight;
            // ItemCount is read when the cell is inflated. With two or fewer items each cell is at
            // least the parent's measured height tall; otherwise at least half of it.
            view.SetMinimumHeight(ItemCount <= 2 ? parentHeight : (parentHeight / 2));
        }

        protected override void OnReboundViewHolder(IRecyclerViewViewHolder<IRecordGrouping> holder, IRecordGrouping item, int position)
        {
            // position % 4 gives 0 to 3, so cellPosition cycles 4, 3, 2, 1. Position 0 is lightest
            // with elevation 16, position 3 is darkest with elevation 4, and position 4 starts the
            // cycle again.
            var evenRow = position % 4;
            var cellPosition = 4 - evenRow;

            // Set elevation
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
            {
                // The elevation is only set on Lollipop or later.
                holder.ItemView.Elevation = cellPosition * 4;
            }

            var cellColorId = 0;
            switch (cellPosition)
            {
                case 1:
                    cellColorId = Resource.Color.GradientColorCellDarker;
                    break;
                case 2:
                    cellColorId = Resource.Color.GradientColorCellDark;
                    break;
                case 3:
                    cellColorId = Resource.Color.GradientColorCellLight;
                    break;
                case 4:
                default:
                    cellColorId = Resource.Color.GradientColorCellLighter;
                    break;
            }

            holder.ItemView.SetBackgroundColor(new Color(ContextCompat.GetColor(holder.Context, cellColorId)));
        }

        protected override void OnViewClicked(IRecordGrouping item)
        {
            if (categoryClicked != null)
            {
                categoryClicked(this, new ViewHolderEventArgs<IRecordGrouping>(item));
            }
        }

        #endregion

        #region Private Class

        class HomeViewHolder : BaseRecyclerViewViewHolder<IRecordGrouping>
        {
            protected ImageView CategoryIconImageView { get; private set; }
            protected TextView CategoryTitleTextView { get; private set; }

            public HomeViewHolder(View itemView) : base(itemView, null)
            {
                CategoryIconImageView = itemView.FindViewById<ImageView>(Resource.Id.CategoryIconImageView);
                CategoryTitleTextView = itemView.FindViewById<TextView>(Resource.Id.CategoryTitleTextView);
            }

            protected override void OnUpdateViewHolder()
            {
                if(Item != null)
                {
                    // Categories from the counts have an identifier and show their count and name
                    // through the format string, with their large icon. The null-identifier
                    // placeholder shows only its name and the new-category icon.
                    if (Item.GroupIdentifier != null)
                    {
                        CategoryTitleTextView.Text = string.Format(ApplicationStringProvider.GetString("Home_CategoryGrouping_Count_Format"), Item.GetGroupingCount(), Item.GroupingDisplayName);

                        CategoryIconImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, AndroidControlUtility.GetCategoryIconResourceId(Item.GroupIdentifier, IconSize.Large)));
                    }
                    else
                    {
                        CategoryTitleTextView.Text = Item.GroupingDisplayName;

                        CategoryIconImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Mipmap.Category_New_Large));
                    }
                }
            }
        }

        #endregion
    }
}
