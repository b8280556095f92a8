/*
 * Builds the tappable control shown for a form action: a vertical layout with the action's icon
 * above its title, padded, coloured and sized from app resources. Clicking it moves focus to the
 * view given at construction, then starts the action's Perform task without waiting for it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.UI.Actions;

namespace PrineVan.Mobile.Droid.Controls.Form.Action
{
    public class AndroidActionBuilder : IActionUIBuilder
    {
        protected Context Context { get; private set; }
        protected View FocusableView { get; private set; }

        public AndroidActionBuilder(Context context, View focusableView)
        {
            Context = context;
            FocusableView = focusableView;
        }

        public IMobileFormActionControl BuildAction(FormActionControl action)
        {
            // GetDimension returns pixels; the casts truncate them to whole pixels for the
            // padding.
            int topMargin = (int)Context.Resources.GetDimension(2131099784);
            int bottomMargin = (int)Context.Resources.GetDimension(2131099781);
            int leftMargin = (int)Context.Resources.GetDimension(2131099782);
            int rightMargin = (int)Context.Resources.GetDimension(2131099783);

            var actionContainer = new AndroidMobileFormActionControl(Context);
            AndroidControlUtility.AddClickableUserInterfaceFeedback(actionContainer);
            actionContainer.Click += (a, b) =>
            {
                // Focus moves before Perform starts. When focus leaves a TextFieldControl, that
                // control's focus-loss handler raises its value change first.
                FocusableView.RequestFocus();
                // The returned task is not awaited, so the click handler returns at once while the
                // action runs.
                action.Perform().ContinueWith(t =>
                {
                });
            };

            actionContainer.SetPadding(leftMargin, topMargin, rightMargin, bottomMargin);
            actionContainer.SetHorizontalGravity(GravityFlags.CenterHorizontal);

            actionContainer.Focusable = true;
            actionContainer.Clickable = true;

            var icon = new ImageView(Context);
            // AndroidControlUtility picks the icon's drawable from the action type.
            icon.SetImageDrawable(ContextCompat.GetDrawable(Context, AndroidControlUtility.GetActionIconResourceId(action.ActionType)));
            actionContainer.AddView(icon);

            var title = new TextView(Context);
            title.Text = action.ActionTitle;
            title.SetTextColor(new Color(ContextCompat.GetColor(Context, 2131034226)));
            // The size is applied in Px because GetDimension has already converted it to pixels; a
            // scaled unit would scale it a second time.
            title.SetTextSize(ComplexUnitType.Px, Context.Resources.GetDimension(2131099812));
            title.Gravity = GravityFlags.CenterHorizontal;

            actionContainer.AddView(title, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent));

            return actionContainer;
        }

        /// <summary>
        /// A vertical LinearLayout that centres its children horizontally and is what BuildAction
        /// returns as the IMobileFormActionControl.
        /// </summary>
        private class AndroidMobileFormActionControl : LinearLayout, IMobileFormActionControl
        {
            public AndroidMobileFormActionControl(Context context) : base(context)
            {
                Orientation = Android.Widget.Orientation.Vertical;
                SetHorizontalGravity(GravityFlags.CenterHorizontal);
            }
        }
    }
}
