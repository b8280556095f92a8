/*
 * Shows read-only form values with the same padding and large text size as the editable input, in
 * a muted grey. Setting LinksEnabled to true turns web URLs in the current text into clickable
 * links.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Text;
using Android.Text.Method;
using Android.Text.Util;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace PrineVan.Mobile.Droid.Controls.Widget
{
    internal class FormReadOnlyTextView : TextView
    {
        private bool linksEnabled;

        /// <summary>
        ///     If set to true, web links in the text are formatted and made clickable through a
        ///     LinkMovementMethod.
        /// </summary>
        public bool LinksEnabled
        {
            get { return linksEnabled; }
            set
            {
                // Only turning links on does anything. Setting false just stores the flag and
                // leaves any existing links in place.
                linksEnabled = value;
                if (linksEnabled)
                {
                    // Links are made from the text present right now. Text assigned later is not
                    // linked unless LinksEnabled is set again.
                    var text = new SpannableString(Text);
                    Linkify.AddLinks(text, MatchOptions.WebUrls);
                    TextFormatted = text;
                    // Without LinkMovementMethod the link spans would be drawn but would not
                    // respond to taps.
                    MovementMethod = LinkMovementMethod.Instance;
                }
            }
        }

        public FormReadOnlyTextView(Context context) : base(context)
        {
            var topPadding = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_top);
            var bottomPadding = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_bottom);
            var leftPadding = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_left);
            var rightPadding = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_right);

            this.SetPadding(leftPadding, topPadding, rightPadding, bottomPadding);
            SetTextColor(new Color(ContextCompat.GetColor(base.Context, Resource.Color.blue_grey_300)));

            SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.forms_text_input_size_large));
        }
    }
}
