/*
 * Collects a username and password for a partner ID passed in the intent and authenticates them on
 * a background task. DataBindInternal fills the partner ID and the last-used username from
 * settings, and focuses the password box when a username is known. The Login button and the
 * keyboard's Done action both start PerformLogin, guarded by isLoggingIn so a repeat tap during a
 * login is ignored. A successful login stores the authenticated context on the application and
 * remembers the username. Back and the back link restart the partner ID screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Views.InputMethods;
using PrineVan.Mobile.Hub.Context;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Droid.Controls;

namespace PrineVan.Mobile.Droid.Activities
{
  /// <summary>
  /// NoHistory keeps this activity out of the back stack once the user leaves it.
  /// </summary>
  [Activity(Theme = "@style/PrineVan.Login", NoHistory = true)]
  public class FormsLoginActivity : BaseActivity, IApplicationSetupActivity
  {
    /// <summary>
    /// DataBindInternal reads this same key as a literal.
    /// </summary>
    public static class Extras
    {
      /// <summary>
      /// The partner ID the user entered.
      /// </summary>
      public const string PartnerId = "PartnerId";
    }

    private ImageView viewLoginLogo;
    private TextView textboxPartnerID;
    private EditText textboxUsername;
    private EditText textboxPassword;
    private Button buttonLogin;
    private TextView buttonBack;
    /// <summary>
    /// Set on the UI thread before the background login starts and cleared by PerformLogin on each
    /// of its returns.
    /// </summary>
    private bool isLoggingIn = false;
    private View ProgressBarView;

    protected string PartnerId { get; private set; }

    public const string ACTIVITY_KEY = "FormsLoginActivity";

    protected override string ActivityKey
    {
      get
      {
        return ACTIVITY_KEY;
      }
    }

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      this.SetContentView(Resource.Layout.View_FormsLogin);

      this.viewLoginLogo = this.FindViewById<ImageView>(Resource.Id.imageview_FormsLogin_Logo);

      // The top and bottom padding are each a quarter of the screen height minus the action bar
      // height, e.g. (1920 - 168) / 4 = 438 pixels.
      var actionBarHeight = this.Resources.GetDimension(Resource.Dimension.action_bar_height);
      var imagePadding = (this.Resources.DisplayMetrics.HeightPixels - actionBarHeight) / 4;

      this.viewLoginLogo.SetPadding(0, (int)imagePadding, 0, (int)imagePadding);

      var textboxUsernameContainer = this.FindViewById<LinearLayout>(Resource.Id.layout_FormsLogin_Username);
      var textboxPasswordContainer = this.FindViewById<LinearLayout>(Resource.Id.layout_FormsLogin_Password);
      this.ProgressBarView = this.FindViewById(Resource.Id.include_FormsLogin_Progress);

      this.textboxPartnerID = this.FindViewById<TextView>(Resource.Id.textview_FormsLogin_PartnerId);
      this.textboxUsername = this.FindViewById<EditText>(Resource.Id.edittext_FormsLogin_Username);
      this.textboxPassword = this.FindViewById<EditText>(Resource.Id.edittext_FormsLogin_Password);

      this.buttonLogin = this.FindViewById<Button>(Resource.Id.button_FormsLogin_Login);
      this.buttonBack = this.FindViewById<TextView>(Resource.Id.button_FormsLogin_Back);

      // Tapping anywhere on the container focuses its text box.
      textboxUsernameContainer.Touch += (a, b) => {
        this.textboxUsername.RequestFocus();
      };

      textboxPasswordContainer.Touch += (a, b) =>
      {
        this.textboxPassword.RequestFocus();
      };

      this.textboxUsername.FocusChange += this.LoginTextbox_FocusChange;
      this.textboxPassword.FocusChange += this.LoginTextbox_FocusChange;

      this.textboxPassword.EditorAction += this.textboxPassword_EditorAction;
      this.buttonLogin.Click += this.buttonLogin_Click;
      this.buttonBack.Click += buttonBack_Click;

      this.DataBindInternal();
    }

    public override void OnBackPressed()
    {
      this.HandleHandleReturnToPartnerIdReturnHome();
    }

    /// <summary>
    /// NewTask with ClearTask removes the task's existing activities, so the partner ID screen
    /// starts fresh.
    /// </summary>
    private void HandleHandleReturnToPartnerIdReturnHome()
    {
      var intent = new Intent(this, typeof(PartnerIdActivity));
      intent.SetFlags(ActivityFlags.NewTask);
      intent.AddFlags(ActivityFlags.ClearTask);

      this.StartActivity(intent);
    }

    private void LoginTextbox_FocusChange(object sender, View.FocusChangeEventArgs e)
    {
      // Forced shows the keyboard even when the focus change was not triggered by a touch.
      if (e.HasFocus)
      {
        ((InputMethodManager)this.GetSystemService(InputMethodService)).ShowSoftInput((View)sender, ShowFlags.Forced);
      }
    }

    private void buttonLogin_Click(object sender, EventArgs e)
    {
      if (!this.isLoggingIn)
      {
        ((InputMethodManager)this.GetSystemService(InputMethodService)).HideSoftInputFromWindow(this.buttonLogin.WindowToken, HideSoftInputFlags.None);

        this.isLoggingIn = true;
        System.Threading.Tasks.Task.Run(() => { this.PerformLogin(); });
      }
    }

    private void buttonBack_Click(object sender, EventArgs e)
    {
      // HINT: Back to Partner ID Screen.
      this.HandleHandleReturnToPartnerIdReturnHome();
    }

    private void textboxPassword_EditorAction(object sender, TextView.EditorActionEventArgs e)
    {
      e.Handled = false;
      // Only the Done action is handled; other editor actions keep Handled false for default
      // processing.
      if (e.ActionId == ImeAction.Done)
      {
        if (!this.isLoggingIn)
        {
          ((InputMethodManager)this.GetSystemService(InputMethodService)).HideSoftInputFromWindow(this.textboxPassword.WindowToken, HideSoftInputFlags.None);

          this.isLoggingIn = true;
          System.Threading.Tasks.Task.Run(() => { this.PerformLogin(); });
        }

        e.Handled = true;
      }
    }

    private void DataBindInternal()
    {
      var intent = this.Intent;

      if (intent.Extras != null)
      {
        if (intent.Extras.ContainsKey("PartnerId"))
        {
          this.PartnerId = intent.Extras.GetString("PartnerId");
        }
      }

      if (this.VelocityApplication != null)
      {
        var configurationProvider = this.VelocityApplication.Settings;

        if (configurationProvider != null)
        {
          // A missing partner ID displays as empty, but PartnerId itself stays null, so
          // PerformLogin rejects the attempt.
          this.textboxPartnerID.Text = this.PartnerId ?? string.Empty;
          this.textboxUsername.Text = configurationProvider.GetTextValue("LastUserName", null);

          if (!string.IsNullOrEmpty(this.textboxUsername.Text))
          {
            this.textboxPassword.RequestFocus();
            ((InputMethodManager)this.GetSystemService(InputMethodService)).ShowSoftInput(this.textboxPassword, ShowFlags.Forced);
          }
        }
      }
    }

    /// <summary>
    /// Runs on a worker thread, so UI changes go through RunOnUiThread. The checks run in order:
    /// connectivity, then required fields, then authentication.
    /// </summary>
    private void PerformLogin()
    {
      if (!this.VelocityApplication.IsConnected())
      {
        this.RunOnUiThread(() =>
        {
          Toast.MakeText(this, Resource.String.error_validation_offline, ToastLength.Long).Show();
        });

        this.isLoggingIn = false;
        return;
      }

      if (string.IsNullOrEmpty(this.PartnerId) || string.IsNullOrEmpty(this.textboxUsername.Text) || string.IsNullOrEmpty(this.textboxPassword.Text))
      {
        this.RunOnUiThread(() =>
        {
          Toast.MakeText(this, Resource.String.error_validation_notnull, ToastLength.Long).Show();
        });

        this.isLoggingIn = false;
        return;
      }

      this.RunOnUiThread(() => { this.ProgressBarView.SetVisible(true, true); });

      // The context is built from the partner ID and username; the password is passed only to
      // Authenticate.
      FormsAuthApplicationContext context = new FormsAuthApplicationContext(new Application.Context.AndroidFormsAuthApplicationContextImplementation(), this.PartnerId, this.textboxUsername.Text);

      var partnerId = context.PartnerId;
      var password = this.textboxPassword.Text;

      // On failure the progress view is hidden, a usage event naming the username is recorded, and
      // an error toast is shown.
      if (!context.Authenticate(password))
      {
        this.RunOnUiThread(() =>
        {
          this.ProgressBarView.SetVisible(false, true);
        });

        // Record login failure.
        Core.Usage.ApplicationUsage.Record(new Core.Usage.ApplicationUsageEvent(Core.Usage.ApplicationUsageEventType.Login, "User Login Failed", string.Format("Username: {0}", this.textboxUsername.Text)));

        this.RunOnUiThread(() =>
        {
          Toast.MakeText(this, Resource.String.Login_ErrorOccurredText, ToastLength.Long).Show();
        });

        this.isLoggingIn = false;
        return;
      }

      if (this.VelocityApplication != null)
      {
        this.VelocityApplication.SetContext(context);
      }

      // The stored username is read back by DataBindInternal on the next visit.
      if (this.VelocityApplication.Settings != null)
      {
        this.VelocityApplication.Settings.SetTextValue("LastUserName", this.textboxUsername.Text);
      }

      this.isLoggingIn = false;
    }

    private void MandatoryUpgradeAlert_YesClick(object sender, DialogClickEventArgs args)
    {
      this.OpenPlayStore();
    }
  }
}
