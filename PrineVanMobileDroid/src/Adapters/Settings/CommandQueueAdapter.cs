/*
 * Lists queued command records in pages that grow, optionally narrowed to one command type.
 * GetDataSource stores the count of matching CommandEntity rows in TotalEntities and asks for
 * every row up to the end of the current page. NumberOfPages and the bound in ShowPage therefore
 * depend on the last load. ShowPage moves the page index and calls Rebind, while ApplyStatusFilter
 * only stores the type.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Droid.Adapters.MainViews;

namespace PrineVan.Mobile.Droid.Adapters.Settings
{
	public class CommandQueueAdapter : BaseRecyclerViewAdapter<IRegisteredCommand>, IPagingAdapter
	{
		public int PageSize
		{
			get;
			set;
		}

		public int NumberOfPages
		{
			get { return GetNumberOfPages(); }
		}

		public int CurrentPageIndex
		{
			get;
			private set;
		}

		protected override int ViewHolderLayoutResourceId
		{
			get
			{
				return Resource.Layout.listview_row_command_queue_view_holder;
			}
		}

		protected override string AdapterLogName
		{
			get
			{
				return "Command Queue";
			}
		}

		protected string FilteredCommandType { get; private set; }
		/// <summary>
		/// Row count from the last GetDataSource call. It is zero until the first load, so
		/// NumberOfPages is 0 and ShowPage accepts no index above 0 before then.
		/// </summary>
		private int TotalEntities;

		public CommandQueueAdapter ()
		{
			CurrentPageIndex = 0;
			PageSize = 50;
		}

		protected override BaseRecyclerViewViewHolder<IRegisteredCommand> CreateViewHolder(View view)
		{
			return new CommandQueueViewHolder(view);
		}

		protected override IEnumerable<IRegisteredCommand> GetDataSource()
		{
			IEnumerable<IEntityPredicateExpression> criteria;

			if (string.IsNullOrEmpty(FilteredCommandType))
			{
				criteria = Enumerable.Empty<IEntityPredicateExpression>();
			}
			else
			{
				criteria = new IEntityPredicateExpression[]
				{
					new EntityPredicateExpression<CommandEntity>(c => c.CommandType == FilteredCommandType),
				};
			}

			// The filter is read when the query runs, so ApplyStatusFilter only takes effect at
			// the next rebind. The pages shown so far are read (all rows without paging).
			TotalEntities = Core.Storage.Orm.Repository.GetCount<CommandEntity>(criteria);
			// The limit is (CurrentPageIndex + 1) * PageSize: page index 2 with PageSize 50 asks
			// for 150 rows. A PageSize of zero or below passes 0.
			return Core.Storage.Orm.Repository.GetCollection<CommandEntity>(
				PageSize <= 0 ? 0 : (CurrentPageIndex + 1) * PageSize,
				criteria,
				new EntitySortClause(nameof(CommandEntity.CommandId), false)
			);
		}

		protected override void OnViewClicked(IRegisteredCommand item)
		{
		}

		public void ShowPage (int index)
		{
			if (index <= NumberOfPages)
			{
				CurrentPageIndex = index;
				Rebind();
			}
		}

		private int GetNumberOfPages ()
		{
			if (PageSize <= 0)
			{
				return 1;
			}
			// Integer division drops a partial last page: 120 rows at 50 per page gives 2.
			return TotalEntities / PageSize;
		}

		public void ApplyStatusFilter(string status)
		{
			FilteredCommandType = status;
		}
	}
}
