/*
 * Shows FAQ entries by filling in the base adapter's hooks: the row_faq layout, a FaqViewHolder
 * for each row, and FaqUtilities.GetFaqs as the data source. "FAQ" names the adapter in error
 * logs, and no click handling is added.
 */
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Hub.Orm.Entities.Utilities;

namespace PrineVan.Mobile.Droid.Adapters.MainViews
{
	public class FaqAdapter : BaseRecyclerViewAdapter<FaqEntity> 
	{
		protected override int ViewHolderLayoutResourceId
		{
			get { return Resource.Layout.row_faq; }
		}
		protected override string AdapterLogName
		{
			get { return "FAQ"; }
		}
		protected override BaseRecyclerViewViewHolder<FaqEntity> CreateViewHolder(View view)
		{
			return (new FaqViewHolder(view));
		}
		protected override IEnumerable<FaqEntity> GetDataSource()
		{
			return (FaqUtilities.GetFaqs());
		}
	}
}
