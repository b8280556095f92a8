/*
 * Abstract base for auto-suggest rows: it looks up the primary and secondary identifier text
 * views, and it leaves OnUpdateViewHolder to subclasses such as the person row.
 */
using Android.Views;
using Android.Widget;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public abstract class AutoSuggestEntityViewHolder<TEntity> : BaseRecyclerViewViewHolder<TEntity>
    {
        protected TextView PrimaryIdentifierTextView { get; private set; }
        protected TextView SecondaryIdentifierTextView { get; private set; }

        /// <summary>
        /// Starts with default(TEntity) as the item, so for reference types Item is null until the
        /// first RebindViewHolder.
        /// </summary>
        public AutoSuggestEntityViewHolder(View itemView) : base(itemView, default(TEntity))
        {
            PrimaryIdentifierTextView = itemView.FindViewById<TextView>(Resource.Id.view_velocity_autosuggest_row_identifier_primary);
            SecondaryIdentifierTextView = itemView.FindViewById<TextView>(Resource.Id.view_velocity_autosuggest_row_identifier_secondary);
        }
    }
}
