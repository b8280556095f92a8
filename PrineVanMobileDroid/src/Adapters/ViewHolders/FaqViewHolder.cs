/*
 * Renders a question-and-answer row that expands and collapses. Tapping the question container
 * toggles the answer's visibility and swaps the arrow icon between up and down. Each rebind writes
 * the new text and collapses the row again, so a recycled holder never shows the previous item's
 * expanded state.
 */
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public class FaqViewHolder : BaseRecyclerViewViewHolder<FaqEntity>
    {
        protected TextView AnswerTextView { get; private set; }
        protected TextView QuestionTextView { get; private set; }
        protected ImageView ImageToggle { get; private set; }
        protected LinearLayout QuestionContainerLayout { get; private set; }

        /// <summary>
        /// The toggle handler is attached once here rather than in OnUpdateViewHolder, so recycling
        /// never stacks duplicate handlers.
        /// </summary>
        public FaqViewHolder(View itemView) : base(itemView, null)
        {
            QuestionTextView = itemView.FindViewById<TextView>(Resource.Id.view_velocity_faq_row_question);
            AnswerTextView = itemView.FindViewById<TextView>(Resource.Id.view_velocity_faq_row_answer);
            ImageToggle = itemView.FindViewById<ImageView>(Resource.Id.view_velocity_faq_row_imagetoggle);
            QuestionContainerLayout = itemView.FindViewById<LinearLayout>(Resource.Id.view_velocity_faq_row_container);

            QuestionContainerLayout.Click += (a, b) =>
            {
                // The answer's current visibility is the only expansion state. Gone means
                // collapsed, so a tap shows the answer with an up arrow, and any other visibility
                // hides it with a down arrow.
                if (AnswerTextView.Visibility == ViewStates.Gone)
                {
                    AnswerTextView.Visibility = ViewStates.Visible;
                    ImageToggle.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.newarrow_up_128));
                }
                else
                {
                    AnswerTextView.Visibility = ViewStates.Gone;
                    ImageToggle.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.newarrow_down_128));
                }
            };
        }

        protected override void OnUpdateViewHolder()
        {
            QuestionTextView.Text = Item.Question;
            AnswerTextView.Text = Item.Answer;
            // Resetting to the collapsed state here keeps the arrow icon and the answer visibility
            // in sync for every newly bound item.
            AnswerTextView.Visibility = ViewStates.Gone;
            ImageToggle.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.newarrow_down_128));
        }
    }
}
