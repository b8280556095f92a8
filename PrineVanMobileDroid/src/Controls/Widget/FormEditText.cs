/*
 * Provides the standard text input for forms. The constructor applies the form padding, text color
 * and large text size from resources, and sets the keyboard action to Done. The static
 * ChangePadding restyles any EditText, using values from SimplePadding and falling back to the
 * same dimension resources for each side that is null.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Text.Method;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Droid.Controls.Widget
{
    public class FormEditText : EditText
    {
        public FormEditText(Context context) : base(context)
        {
            // GetDimension returns pixels as a float, and the cast to int drops the fraction.
            var top = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_top);
            var bottom = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_bottom);
            var left = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_left);
            var right = (int)Resources.GetDimension(Resource.Dimension.forms_text_input_padding_right);

            SetPadding(left, top, right, bottom);

            this.SetTextColor(new Color(ContextCompat.GetColor(this.Context, Resource.Color.primary_dark_text)));

            // The size is given in pixels because GetDimension has already converted the dimension
            // resource to pixels.
            this.SetTextSize(ComplexUnitType.Px, Resources.GetDimension(Resource.Dimension.forms_text_input_size_large));

            ImeOptions = ImeAction.Done;
        }

        /// <summary>
        /// Does nothing for a null editText. Each null side of padding is replaced by that side's
        /// default form dimension.
        /// </summary>
        public static void ChangePadding(Context context, EditText editText, SimplePadding padding)
        {
            if (editText != null)
            {
                int top = padding.Top ?? (int)context.Resources.GetDimension(Resource.Dimension.forms_text_input_padding_top);
                int bottom = padding.Bottom ?? (int)context.Resources.GetDimension(Resource.Dimension.forms_text_input_padding_bottom);
                int left = padding.Left ?? (int)context.Resources.GetDimension(Resource.Dimension.forms_text_input_padding_left);
                int right = padding.Right ?? (int)context.Resources.GetDimension(Resource.Dimension.forms_text_input_padding_right);

                editText.SetPadding(left, top, right, bottom);
            }
        }
    }
}
