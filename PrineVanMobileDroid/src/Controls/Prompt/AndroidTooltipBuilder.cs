/*
 * Shows a short text tooltip in a dialog, with an arrow pointing at an anchor view. The
 * constructor inflates the layout, adds a global-layout listener that positions the tooltip once
 * its size is known, and makes a touch on the background hide it. Callers chain SetText and
 * SetAnchor, then call Show. After the anchor's pending layout, Show records the anchor's
 * top-centre screen point. Positioning then happens on the next layout pass, or at once if the
 * anchor has moved since the last placement.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using System;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Droid.Controls.Prompt
{
    public class AndroidTooltipBuilder
    {
        protected virtual PrineVan.Mobile.Droid.Application.AndroidApplication.VelocityApplication VelocityApplication
        {
            get
            {
                return PrineVan.Mobile.Droid.Application.AndroidApplication.VelocityApplication.Current;
            }
        }

        protected Context Context { get; private set; }

        protected Dialog Tooltip { get; private set; }

        protected View TooltipView { get; private set; }

        protected View TooltipBackgroundView { get; private set; }

        protected TextView TooltipTextView { get; private set; }

        protected ImageView TooltipArrow { get; private set; }

        protected View Anchor { get; private set; }

        protected GravityFlags Gravity { get; private set; }

        /// <summary>
        /// The anchor's screen point as [x, y]: x is at the anchor's horizontal centre and y at its
        /// top edge.
        /// </summary>
        protected int[] TooltipLocation { get; private set; }

        public bool Visible { get; private set; }

        /// <summary>
        /// Becomes true only after SetTooltipLocation runs, and is reset by SetAnchor so the next
        /// layout pass places the tooltip again.
        /// </summary>
        protected bool Positioned { get; private set; }


        public AndroidTooltipBuilder(Context context)
        {
            Context = context;

            // If no inflater is returned, no views or dialog are created.
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            if (inflater != null)
            {
                 TooltipView = inflater.Inflate(Resource.Layout.popup_tooltip, null);
                 TooltipBackgroundView = TooltipView.FindViewById<RelativeLayout>(Android.Resource.Id.Background);
                 TooltipTextView = TooltipView.FindViewById<TextView>(Android.Resource.Id.Text1);
                 TooltipArrow = TooltipView.FindViewById<ImageView>(Resource.Id.tooltip_arrow);

                // Global layout fires once the views have real widths and heights. It uses [0, 0]
                // if Show has not yet recorded a location.
                TooltipView.ViewTreeObserver.GlobalLayout += (a, b) =>
                {
                    if (!Positioned)
                    {
                        SetTooltipLocation(TooltipLocation ?? new int[2]);
                    }
                };

                Tooltip = new Dialog(context, 16973840);
                Tooltip.SetContentView(TooltipView);
                TooltipBackgroundView.Touch += (a, b) =>
                {
                    Hide();
                };
            }
        }

        public AndroidTooltipBuilder SetText(int resource)
        {
            return SetText(Context.Resources.GetText(resource));
        }

        public AndroidTooltipBuilder SetText(string text)
        {
            TooltipTextView.Text = text;            
            return this;
        }

        /// <summary>
        /// Clearing Positioned makes the next layout pass place the tooltip for the new anchor.
        /// </summary>
        public AndroidTooltipBuilder SetAnchor(View anchor, GravityFlags gravity = GravityFlags.Right | GravityFlags.Top)
        {
            Anchor = anchor;
            Gravity = gravity;
            Positioned = false;
            return this;            
        }

        /// <summary>
        /// Both text and an anchor are required; otherwise the tooltip is hidden instead.
        /// </summary>
        public void Show()
        {
            if (!string.IsNullOrEmpty(TooltipTextView.Text) && Anchor != null)
            {
                TooltipArrow.SetBackgroundResource(Resource.Drawable.velocity_tooltip);

                // Posting to the anchor defers the work until its pending layout is done, so its
                // screen location and width are valid.
                Anchor.Post(() =>
                {
                    try
                    {
                        var tooltipLocationValue = new int[2];
                        Anchor.GetLocationOnScreen(tooltipLocationValue);

                        tooltipLocationValue[0] = tooltipLocationValue[0] + Anchor.Width/2;

                        // On the first show after SetAnchor, the location is only recorded and the
                        // global-layout listener places the tooltip. On later shows it is moved
                        // only when the anchor's point has changed.
                        if (!Positioned)
                        {
                            TooltipLocation = tooltipLocationValue;
                        }
                        else if (tooltipLocationValue != null 
                            && tooltipLocationValue.Length == TooltipLocation.Length 
                            && tooltipLocationValue.Length == 2)
                        {
                            if (tooltipLocationValue[0] != TooltipLocation[0] || tooltipLocationValue[1] != TooltipLocation[1])
                            {
                                TooltipLocation = tooltipLocationValue;
                                SetTooltipLocation(TooltipLocation);
                            }
                        }

                        var activity = VelocityApplication.CurrentActivity as Activity;
                        activity.RunOnUiThread(() =>
                        {
                            Tooltip.Show();
                            Visible = true;
                        });
                    }
                    catch(Exception e)
                    {
                        // Any failure is recorded as a warning and the tooltip is hidden rather
                        // than left half shown.
                        ApplicationUsage.RecordWarning(e, "Unable to show tooltip");
                        Hide();
                    }
                });
            }
            else
            {
                Hide();
            }
        }

        public void Hide()
        {
            if (Tooltip != null)
            {
                var activity = VelocityApplication.CurrentActivity as Activity;
                activity.RunOnUiThread(()=> 
                {
                    Tooltip.Hide();
                });
            }
            Visible = false;
        }

        /// <summary>
        /// Switches by the Visible flag, which Show sets only after the dialog is displayed and
        /// Hide clears at once.
        /// </summary>
        public void Toogle()
        {
            if (Visible)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Centres the arrow on the anchor point. The status bar height is subtracted from screen y
        /// values before they are used as view positions. The method returns early without marking
        /// the tooltip positioned when the location or any view is missing.
        /// </summary>
        private void SetTooltipLocation(int[] tooltipLocation)
        {
            if (tooltipLocation == null || tooltipLocation.Length != 2 || TooltipArrow == null || Tooltip == null || TooltipTextView == null)
            {
                return;
            }

            var tooltipParams = (RelativeLayout.LayoutParams)TooltipTextView.LayoutParameters;
            // Width is reset to wrap content so the text view's measured width reflects the text.
            tooltipParams.Width = ViewGroup.LayoutParams.WrapContent;
            TooltipTextView.LayoutParameters = tooltipParams;

            var statusBarHeight = AndroidControlUtility.GetStatusBarHeight();

            TooltipArrow.SetX(tooltipLocation[0] - TooltipArrow.Width / 2);
            TooltipArrow.SetY(tooltipLocation[1] - TooltipArrow.Height / 2 - statusBarHeight);

            // Center the tooltip over the anchor if it fits, otherwise align it to the nearer screen edge
            var screenWidth = Context.Resources.DisplayMetrics.WidthPixels;

            var spaceOnRightSide = screenWidth - tooltipLocation[0];
            // This equals the anchor x. For example, on a 1080-pixel screen with x = 900, the
            // right space is 180 and the left space is 900. A 400-pixel tooltip needs 200 on each
            // side, so it cannot be centred; the left side is larger, so it aligns right at 1080 -
            // (400 + RightMargin). With x = 500 it is centred at 300.
            var spaceOnLeftSide = screenWidth - spaceOnRightSide;

            var tooltipWidth = TooltipTextView.Width;

            var x = 0;
            // Places the bottom of the text box half an arrow's height above the anchor's top
            // edge.
            var y = tooltipLocation[1] - TooltipTextView.Height - TooltipArrow.Height / 2 - statusBarHeight;

            if (tooltipWidth / 2 <= spaceOnLeftSide && tooltipWidth / 2 <= spaceOnRightSide)
            {
                x = tooltipLocation[0] - tooltipWidth / 2;
            }
            else if (spaceOnLeftSide <= spaceOnRightSide)
            {
                x = tooltipParams.LeftMargin;
            }
            else
            {
                x = screenWidth - (tooltipWidth + tooltipParams.RightMargin);
            }

            TooltipTextView.SetY(y);
            TooltipTextView.SetX(x);

            Positioned = true;
        }
    }
}
