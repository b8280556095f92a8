/*
 * Looks up the three row text views once when the holder is built, so subclasses only set their
 * text in OnUpdateViewHolder.
 */
using Android.Views;
using Android.Widget;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    /// <summary>
    /// Base for the standard three-line row: primary, highlighted and additional text.
    /// </summary>
    public abstract class BaseVelocityRowViewHolder<TData> : BaseRecyclerViewViewHolder<TData>
    {
        protected TextView PrimaryTextTextView { get; private set; }
        protected TextView HighlightedTextTextView { get; private set; }
        protected TextView AdditionalTextTextView { get; private set; }

        /// <summary>
        /// The item starts as default(TData) until the first rebind, and the base constructor makes
        /// the whole row clickable unless a subclass overrides EnableViewClicking to return false.
        /// </summary>
        public BaseVelocityRowViewHolder(View itemView) : base(itemView, default(TData))
        {
            PrimaryTextTextView = itemView.FindViewById<TextView>(Resource.Id.view_velocity_row_text_primary);
            HighlightedTextTextView = itemView.FindViewById<TextView>(Resource.Id.view_velocity_row_text_highlighted);
            AdditionalTextTextView = itemView.FindViewById<TextView>(Resource.Id.view_velocity_row_text_additional);
        }
    }
}
