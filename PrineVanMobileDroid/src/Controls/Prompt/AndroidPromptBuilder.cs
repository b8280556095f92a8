/*
 * Turns platform-neutral prompt requests into Android UI. Toast-style prompts with no buttons
 * become a toast showing the title, or the message text when the title is empty. Every other
 * prompt becomes an AlertDialog whose theme, font colour and size depend on the prompt style. Its
 * message is rendered as HTML inside a scroll view, and its buttons are mapped by position to the
 * positive, negative and neutral slots. The returned IFormPrompt wraps the dialog builder so the
 * caller can show it now or post it to the UI thread later.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.UI.Prompt;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Controls.Form;
using PrineVan.Mobile.Droid.Controls.Form.Field;
using PrineVan.Mobile.Droid.Controls.Form.Relationship;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace PrineVan.Mobile.Droid.Controls.Prompt
{
    public class AndroidPromptBuilder : FormPromptBuilderBase
    {
        protected virtual VelocityApplication VelocityApplication
        {
            get
            {
                return VelocityApplication.Current;
            }
        }

        protected override IFormPrompt BuildFormPromptForPlatform<TMessage>(string title, TMessage message, IEnumerable<PromptButton> promptButtons, PromptStyle promptStyle)
        {
            // Falls back to the application context when no activity is current.
            var activity = VelocityApplication.CurrentActivity ?? Android.App.Application.Context;
            // A toast-style prompt that has buttons falls through and is built as a dialog
            // instead.
            if (promptStyle == PromptStyle.Toast)
            {
                if (promptButtons == null)
                {
                    var toast = string.IsNullOrEmpty(title) ? message.ToString() : title;
                    return new AndroidToastPrompt(activity, toast);
                }
            }

            return BuildFormPrompt<TMessage>(title, message, promptButtons, promptStyle, activity);
        }

        private IFormPrompt BuildFormPrompt<TMessage>(string promptTitle, TMessage message, IEnumerable<PromptButton> promptButtons, PromptStyle promptStyle, Context context)
        {
            bool center;
            Color fontColor;
            float fontSize;
            int styleId;

            var title = promptTitle;

            GetPromptStyle(promptStyle, context, out fontColor, out fontSize, out center, out styleId);

            var builder = new AlertDialog.Builder(context, styleId);


            var strMesage = GetMessageString(message);
            var showMessage = message != null;
            // A short message with no title is promoted to the title and shown through SetMessage
            // as plain text. For example, a null title with the message "Saved" gives a dialog
            // showing just "Saved". A 300-character message instead goes into the HTML scroll view
            // under an empty title. A null message also takes the plain SetMessage path, using the
            // given title.
            if (string.IsNullOrEmpty(title) && strMesage != null && strMesage.Length <= 255)
            {
                showMessage = false;
                title = strMesage;
            }

            if (!showMessage)
            {
                builder.SetMessage(title);
            }
            else
            {
                builder.SetTitle(title);

                // Top padding comes from one dimension resource and both sides from another, with
                // no bottom padding.
                int padding = (int)context.Resources.GetDimension(Resource.Dimension.dialog_padding_messageBox_reset_on_start);
                int paddingBottom = 0;
                int paddingLeft = (int)context.Resources.GetDimension(Resource.Dimension.dialog_padding_messageBox);
                int paddingRight = (int)context.Resources.GetDimension(Resource.Dimension.dialog_padding_messageBox);

                var scrollview = new ScrollView(context) { FillViewport = true };
                scrollview.SetBackgroundColor(new Color(Android.Resource.Color.Transparent));
                scrollview.SetPadding(paddingLeft, padding, paddingRight, paddingBottom);

                var messageView = new TextView(context);
                messageView.SetTextColor(fontColor);
                messageView.SetTextSize(ComplexUnitType.Px, fontSize);
                messageView.SetBackgroundColor(new Color(17170454));
                if (!string.IsNullOrEmpty(strMesage))
                {
                    if (center)
                    {
                        messageView.Gravity = GravityFlags.CenterHorizontal;
                    }

                    // Devices newer than N use the overload that takes an explicit legacy mode;
                    // older ones use the single-argument overload.
                    if (Build.VERSION.SdkInt > BuildVersionCodes.N)
                    {
                        messageView.TextFormatted = Android.Text.Html.FromHtml(strMesage, FromHtmlOptions.ModeLegacy);
                    }
                    else
                    {
                        messageView.TextFormatted = Android.Text.Html.FromHtml(strMesage);
                    }

                    // Web URLs in the message are detected and made tappable through
                    // LinkMovementMethod.
                    messageView.AutoLinkMask = Android.Text.Util.MatchOptions.WebUrls;
                    messageView.LinksClickable = true;
                    messageView.MovementMethod = LinkMovementMethod.Instance;
                }
                scrollview.AddView(messageView);
                builder.SetView(scrollview);
            }

            // The dialog cannot be dismissed with back or an outside tap, only through its
            // buttons.
            builder.SetCancelable(false);

            // The first three buttons fill the positive, negative and neutral slots in order; any
            // further buttons are ignored.
            if (promptButtons != null)
            {
                int i = 0;
                foreach (var button in promptButtons)
                {
                    switch (i)
                    {
                        case 0:
                            builder.SetPositiveButton(button.ButtonText, (a, b) => { button.ButtonClicked(); });
                            break;
                        case 1:
                            builder.SetNegativeButton(button.ButtonText, (a, b) => { button.ButtonClicked(); });
                            break;
                        case 2:
                            builder.SetNeutralButton(button.ButtonText, (a, b) => { button.ButtonClicked(); });
                            break;
                    }
                    i++;
                }
            }
            return new AndroidFormPrompt(builder);
        }


        /// <summary>
        /// Chooses the format by the static type TMessage, not the runtime type. An error
        /// dictionary {"Name": ["Required", "Too short"]} becomes
        /// "&lt;b&gt;Name&lt;/b&gt;&lt;br/&gt;• Required&lt;br/&gt;• Too short", with
        /// "&lt;br/&gt;&lt;br/&gt;" between keys. Any other type falls back to ToString.
        /// </summary>
        private string GetMessageString<TMessage>(TMessage message)
        {
            if (message == null)
            {
                return null;
            }

            var type = typeof(TMessage);
            if (type == typeof(string))
            {
                return message.ToString();
            }
            else if (type == typeof(IDictionary<string, IEnumerable<string>>))
            {
                IDictionary<string, IEnumerable<string>> errors = message as IDictionary<string, IEnumerable<string>>;
                if (errors != null)
                {
                    var messageStringBuilder = new StringBuilder();
                    int count = 0;
                    foreach (var valuePair in errors)
                    {
                        if (count > 0)
                        {
                            messageStringBuilder.Append("<br/><br/>");
                        }
                        messageStringBuilder.AppendFormat("<b>{0}</b><br/>", valuePair.Key);
                        messageStringBuilder.Append(string.Join("<br/>", valuePair.Value.Select(v => string.Format("• {0}", v))));
                        count++;
                    }

                    return messageStringBuilder.ToString();
                }
            }
            return message.ToString();
        }

        /// <summary>
        /// The Error style gets the error dialog theme and red text. Every other style gets the
        /// default theme and black text. Both are centred and use the medium text size.
        /// </summary>
        private void GetPromptStyle(PromptStyle promptStyle, Context context, out Color fontColor, out float fontSize, out bool center, out int themeId)
        {
            switch (promptStyle)
            {
                case PromptStyle.Error:
                    {
                        themeId = Resource.Style.VelocityDialogStyleError;
                        center = true;
                        fontColor = new Color(ContextCompat.GetColor(context, Resource.Color.red));
                        fontSize = context.Resources.GetDimension(Resource.Dimension.text_size_medium); break;
                    }
                default:
                    {
                        themeId = Resource.Style.VelocityDialogStyle;
                        center = true;
                        fontColor = new Color(ContextCompat.GetColor(context, Resource.Color.black));
                        fontSize = context.Resources.GetDimension(Resource.Dimension.text_size_medium); break;
                    }
            }
        }

        /// <summary>
        /// A prompt with no buttons. AddButton throws, because a toast cannot hold one.
        /// </summary>
        class AndroidToastPrompt : IFormPrompt
        {
            string toastText;
            Context context;

            public AndroidToastPrompt(Context context, string toast)
            {
                this.toastText = toast;
                this.context = context;
            }

            public void AddButton(string title, Action action)
            {
                throw new NotImplementedException("No buttons are expected for a toast");
            }

            /// <summary>
            /// Shows the toast directly, so it must be called on the UI thread.
            /// </summary>
            public void Display()
            {
                Toast.MakeText(context, toastText, ToastLength.Long).Show();
            }

            /// <summary>
            /// Posts the toast to the UI thread, through the current activity when there is one,
            /// because the toast must be shown from that thread.
            /// </summary>
            public void DisplayAsync()
            {
                Task.Run(() =>
                {
                    var activity = PrineVan.Mobile.Droid.Application.AndroidApplication.VelocityApplication.Current.CurrentActivity as Activity;
                    Action show = () =>
                    {
                        Toast.MakeText(context, toastText, ToastLength.Long).Show();
                    };
                    if (activity != null)
                    {
                        activity.RunOnUiThread(show);
                    }
                    else
                    {
                        new Handler(Looper.MainLooper).Post(show);
                    }
                });
            }
        }

        /// <summary>
        /// Wraps a prepared AlertDialog.Builder. Buttons added later fill the positive slot, then
        /// the negative slot, then the neutral slot; every call after the second overwrites the
        /// neutral button.
        /// </summary>
        class AndroidFormPrompt : IFormPrompt
        {
            /// <summary>
            /// These flags track only buttons added through AddButton, not ones set while the
            /// builder was prepared. So the first AddButton call replaces any positive button set
            /// earlier.
            /// </summary>
            bool hasPositiveButton = false, hasNegativeButton = false;

            protected AlertDialog.Builder Builder { get; private set; }

            public AndroidFormPrompt(AlertDialog.Builder builder)
            {
                Builder = builder;
            }

            public void Display()
            {
                // Builder.Show creates and shows a new dialog each time it is called.
                Builder.Show();
            }

            /// <summary>
            /// Runs on a background task, then returns to the UI thread through the current
            /// activity to show the dialog.
            /// </summary>
            public void DisplayAsync()
            {
                Task.Run(() =>
                {
                    var activity = PrineVan.Mobile.Droid.Application.AndroidApplication.VelocityApplication.Current.CurrentActivity as Activity;
                    activity.RunOnUiThread(() =>
                    {
                        Builder.Show();
                    });
                });
            }

            public void AddButton(string title, Action action)
            {
                if (!hasPositiveButton)
                {
                    Builder.SetPositiveButton(title, (a, b) => { action(); });
                    hasPositiveButton = true;
                }
                else if (!hasNegativeButton)
                {
                    Builder.SetNegativeButton(title, (a, b) => { action(); });
                    hasNegativeButton = true;
                }
                else
                {
                    Builder.SetNeutralButton(title, (a, b) => { action(); });
                }
            }
        }
    }
}
