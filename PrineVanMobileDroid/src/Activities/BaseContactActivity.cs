/*
 * Shared screen for sending a support-style message. Subclasses supply the subject choices, the
 * category, the usage event title and whether a live connection is required. Tapping the subject
 * row opens a dialog of SubjectOptions. The Send button or the keyboard's Send action runs
 * SubmitMessage, which validates the form, builds a message entity with the signed-in identity,
 * saves it, queues a push command and clears the form. Back and Up both start MoreActivity and
 * finish this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Content;
using Android.Views.InputMethods;
using PrineVan.Mobile.Hub.Context;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.Configuration;

namespace PrineVan.Mobile.Droid.Activities
{
    public abstract class BaseContactActivity : BaseActivity, TextView.IOnEditorActionListener
    {
        protected TextView SubjectTextView { get; private set; }
        protected RelativeLayout SubjectLayout { get; private set; }
        protected TextView BodyTextView { get; private set; }
        protected LinearLayout SendButton { get; private set; }

        /// <summary>
        /// Enumerated once to fill the subject dialog and again by index in Subject_Click, so it
        /// must yield the same order each time.
        /// </summary>
        protected abstract IEnumerable<string> SubjectOptions { get; }

        protected abstract string Category { get; }
        protected abstract string SubmitEventTitle { get; }
        /// <summary>
        /// Defaults to false, so an offline device still saves and queues the message.
        /// </summary>
        protected virtual bool RequiresConnectionToSend { get { return false; } }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ContactActivity);

            var toolbar = (Android.Support.V7.Widget.Toolbar)FindViewById(Resource.Id.contact_toolbar);
            SetSupportActionBar(toolbar);
            // add back button to the toolbar
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.glyphicons_menu_left_white);

            SubjectTextView = FindViewById<TextView>(Resource.Id.contactActivitySubjectText);
            SubjectLayout = FindViewById<RelativeLayout>(Resource.Id.contactActivity_feedbackSubject);
            BodyTextView = FindViewById<TextView>(Resource.Id.contactActivityFeedbackText);
            SendButton = FindViewById<LinearLayout>(Resource.Id.contactActivity_button_sendFeedback);

            // Initial default font state and text hints
            SubjectTextView.Hint = Resources.GetString(Resource.String.ContactActivity_HintSubject);
            // Italic marks an empty field. The TextChanged handlers below switch to Normal once
            // text is present and back to Italic when it is cleared.
            SubjectTextView.SetTypeface(null, TypefaceStyle.Italic);
            BodyTextView.SetTypeface(null, TypefaceStyle.Italic);

            // Event handlers to keep font changing on 0 length state or typing
            SubjectTextView.TextChanged += SubjectTextView_TextChanged;
            BodyTextView.TextChanged += BodyTextView_TextChanged;

            // Masquerate the textview as a dropdown for now
            SubjectLayout.Click += (a, b) => { new Android.Support.V7.App.AlertDialog.Builder(this)
                .SetItems(SubjectOptions.ToArray(), Subject_Click)
                .SetCancelable(false)
                .SetNegativeButton(Resource.String.Generic_Cancel, (c, d) => { })
                .Show(); };

            // Set bodytext editor action to send intent.
            BodyTextView.SetOnEditorActionListener(this);

            // Save/Continue button (will have to decide continue or save)
            SendButton.Click += (a, b) => SubmitMessage();
        }

        #region IOnEditorActionListener implementation

        /// <summary>
        /// Only ImeAction.Send submits and returns true to consume the event. Every other action
        /// returns false, so the editor handles it normally.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if( actionId == ImeAction.Send )
            {
                SubmitMessage();
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Checks run in order: empty subject or body first, then connectivity only when
        /// RequiresConnectionToSend. Each failed check stops with a toast. If Save returns false,
        /// nothing is queued, no toast is shown and the typed text stays.
        /// </summary>
        protected void SubmitMessage()
        {
            if( string.IsNullOrEmpty(SubjectTextView.Text) ||
                string.IsNullOrEmpty(BodyTextView.Text) )
            {
                Toast.MakeText(this, Resource.String.ContactActivity_Submit_FailMessage, ToastLength.Long).Show();
                return;
            }

            // We usually only want to ensure network availability when submissions must go out immediately.
            if( RequiresConnectionToSend && !VelocityApplication.IsConnected() )
            {
                Toast.MakeText(this, Resource.String.NetworkConnectionRequired, ToastLength.Long).Show();
                return;
            }

            string partner = null;
            string user = null;
            // When the application context is not an IIdentityContext, partner and user stay null
            // and are passed to the message as null.
            var identityContext = VelocityApplication.Context as IIdentityContext;
            if( identityContext != null )
            {
                partner = identityContext.PartnerId;
                user = identityContext.Username;
            }

            // Generate the message entity to be pushed to backend
            var messagePush = Mobile.Core.Storage.Orm.Entity.Utilities.MessageEntityUtilities.CreateHelpMesssage(
                user,
                partner,
                VelocityApplication.Properties,
                VelocityApplication.Configuration?.ApplicableOn,
                Category,
                SubjectTextView.Text,
                BodyTextView.Text
            );

            // Save off the entity
            if( messagePush.Save() )
            {
                // Push it to backend ASAP
                CommandRegistrar.RegisterCommand(new MessageEntityPushDataSyncCommand(messagePush));

                // Runs only after a successful save and command registration. Clearing the fields
                // afterwards fires the TextChanged handlers, which return both fields to the
                // italic hint style.
                TrackUsageEvent(messagePush.Body);
                Toast.MakeText(this, Resource.String.ContactActivity_Submit_SuccessMessage, ToastLength.Long).Show();

                // clear fields
                SubjectTextView.Text = null;
                BodyTextView.Text = null;
            }
        }

        void SubjectTextView_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Set the textview to have a transition between edittext and prompt ghosttext.
            SubjectTextView.SetTypeface(null, e.Text.Any() ? TypefaceStyle.Normal : TypefaceStyle.Italic);
        }

        void BodyTextView_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Set the textview to have a transition between edittext and prompt ghosttext.
            BodyTextView.SetTypeface(null, e.Text.Any() ? TypefaceStyle.Normal : TypefaceStyle.Italic);
        }

        void Subject_Click(object sender, DialogClickEventArgs args)
        {
            // args.Which is the tapped row's position in the array built from SubjectOptions, so
            // tapping the second row sets the second option's text.
            SubjectTextView.Text = SubjectOptions.ElementAt(args.Which);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // here we are listening for the home button result code of 16908332
            if (item.ItemId == Android.Resource.Id.Home)
            {
                HandleReturnHome();
                return true;
            }
            return false;
        }

        public override void OnBackPressed()
        {
            HandleReturnHome();
        }

        /// <summary>
        /// NewTask plus Finish puts MoreActivity in front instead of returning to whatever lay
        /// below this screen.
        /// </summary>
        void HandleReturnHome()
        {
            var intent = new Intent(this, typeof(MoreActivity));
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

        void TrackUsageEvent(string message)
        {
            // Records SubmitEventTitle, with the message body as the event detail.
            UserActions.RecordApplicationEvent(SubmitEventTitle, message);
        }
    }
}
