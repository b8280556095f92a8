/*
 * Shows the signed-in partner, user, primary location, sync and push switches, device details and
 * configuration details on the settings screen, and offers sign-out, a My Checklists link and
 * diagnostic screens. OnCreate looks up every view, wires the click, refresh and switch handlers,
 * and then calls DataBindInternal. DataBindInternal reads the identity context, the context
 * settings, the application properties and settings, and the current configuration into the views.
 * The configuration and usage areas stay hidden until diagnostic mode is on, which ten toolbar
 * taps turn on and store on the application. The two switches write back to the same
 * context-setting keys that DataBindInternal reads.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Application.Context;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.Prompt;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Hub.Orm.Entities.Configuration;
using Android.Support.V7.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace PrineVan.Mobile.Droid.Activities
{
    [Activity(Label = "@string/Navigation_Settings_Text", Theme = "@style/PrineVan.Home")]
    public class SettingsActivity : BaseMainActivity
    {
        #region Variable

        private TextView buttonLogout;
        private TextView textviewPartnerID;
        private TextView textviewPrimaryLocation;
        private TextView textviewUser;
        private Switch switchSyncOverWifi;
        private TextView textviewLastConnected;
        private Switch switchPushNotifications;
        private LinearLayout viewUsageArea;
        private TextView textviewAppVersion;
        private TextView textviewDeviceModel;
        private TextView textviewDeviceVersion;
        private TextView buttonUsage;
        private TextView buttonCommandQueue;
        private TextView buttonDesignGuide;
        private LinearLayout viewConfigurationArea;
        private TextView textviewConfigurationVersion;
        private TextView textviewConfigurationLastModified;
        private TextView textviewConfigurationVersionLastChecked;
        private TextView buttonConfigurationCheckVersionButton;
        private TextView textviewDatabaseVersion;
        private LinearLayout viewMyChecklistsArea;
        private TextView buttonMyChecklists;
        private ImageView imageMyChecklistsHelp;

        /// <summary>
        /// Counts toolbar taps toward enabling diagnostic mode. It is never reset, so taps add up
        /// for the life of this activity instance.
        /// </summary>
        private int toolbarClickCount = 0;
        private int databaseClickCount = 0;
        /// <summary>
        /// Local copy of the application's diagnostic flag. It is read once in OnCreate and set to
        /// true when the tap sequence completes, and it decides whether the configuration and usage
        /// areas are shown.
        /// </summary>
        private bool diagnosticMode;

        /// <summary>
        /// Key that this activity reports through ActivityKey.
        /// </summary>
        public const string ACTIVITY_KEY = "SettingsActivity";

        #endregion

        #region Propert

        protected override string ActivityKey
        {
            get { return ACTIVITY_KEY; }
        }

        protected override int ContentViewResourceId
        {
            get { return Resource.Layout.MainSettings; }
        }

        protected override MainActivityType TypeMainActivity
        {
            get { return MainActivityType.Settings; }
        }

        #endregion

        #region Delegate
        #endregion

        #region Override

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // The stored flag is read only here, so a change made elsewhere is not seen until the
            // activity is created again.
            diagnosticMode = VelocityApplication.DiagnosticModeEnabled;

            // Hidden gesture that only counts while diagnostic mode is off. Taps 1 to 4 show
            // nothing. Taps 5 to 9 show a toast with the taps still needed; on the 7th tap the
            // toast gets 10 - 7 = 3. The 10th tap stores the flag, shows a success toast and
            // reveals both diagnostic areas.
            toolbar.Click += delegate {
                if(!diagnosticMode) {
                    toolbarClickCount += 1;
                    var requestCount = 10;
                    // An equality check, so the switch happens on exactly the tenth tap. After
                    // that diagnosticMode is true and every later tap is ignored.
                    if(toolbarClickCount == requestCount) {
                        VelocityApplication.DiagnosticModeEnabled = true;
                        diagnosticMode = true;
                        Toast.MakeText(this, Resources.GetText(Resource.String.Diagnostics_Toast_Manipulate_Success), ToastLength.Short).Show();
                        viewConfigurationArea.SetVisible(diagnosticMode, true);
                        viewUsageArea.SetVisible(diagnosticMode, true);
                    } else if(toolbarClickCount > 4 && toolbarClickCount < requestCount) {
                        Toast.MakeText(this, String.Format(Resources.GetText(Resource.String.Diagnostics_Toast_Manipulate), requestCount - toolbarClickCount), ToastLength.Short).Show();
                    }
                };
            };

            // These lookups finish before DataBindInternal or any handler uses the fields. The
            // toolbar handler above runs only on a later tap, after these assignments.
            viewMyChecklistsArea = FindViewById<LinearLayout>(Resource.Id.settings_myChecklistsArea);
            buttonMyChecklists = FindViewById<TextView>(Resource.Id.settings_myChecklists);
            imageMyChecklistsHelp = FindViewById<ImageView>(Resource.Id.settings_myChecklistHelpIcon);
            buttonLogout = FindViewById<TextView>(Resource.Id.settings_buttonLogout);
            textviewPartnerID = FindViewById<TextView>(Resource.Id.settings_textviewPartnerID);
            textviewPrimaryLocation = FindViewById<TextView>(Resource.Id.settings_textviewPrimaryLocation);
            textviewUser = FindViewById<TextView>(Resource.Id.settings_textviewUsername);
            switchSyncOverWifi = FindViewById<Switch>(Resource.Id.settings_switchSyncOnWifi);
            textviewLastConnected = FindViewById<TextView>(Resource.Id.settings_textviewLastConnected);
            switchPushNotifications = FindViewById<Switch>(Resource.Id.settings_switchPushNotifications);
            viewConfigurationArea = FindViewById<LinearLayout>(Resource.Id.settings_configurationArea);
            textviewConfigurationVersion = FindViewById<TextView>(Resource.Id.settings_textviewConfigurationVersion);
            textviewConfigurationLastModified = FindViewById<TextView>(Resource.Id.settings_textviewConfigurationLastModified);
            textviewConfigurationVersionLastChecked = FindViewById<TextView>(Resource.Id.settings_textviewConfigurationVersionLastChecked);
            buttonConfigurationCheckVersionButton = FindViewById<TextView>(Resource.Id.settings_buttonConfigurationCheckVersionButton);
            viewUsageArea = FindViewById<LinearLayout>(Resource.Id.settings_usageArea);
            textviewAppVersion = FindViewById<TextView>(Resource.Id.settings_textviewAppVersion);
            textviewDeviceModel = FindViewById<TextView>(Resource.Id.settings_textviewDeviceModel);
            textviewDeviceVersion = FindViewById<TextView>(Resource.Id.settings_textviewDeviceVersion);
            textviewDatabaseVersion = FindViewById<TextView>(Resource.Id.settings_textviewDatabaseVersion);
            buttonUsage = FindViewById<TextView>(Resource.Id.settings_buttonUsage);
            buttonCommandQueue = FindViewById<TextView>(Resource.Id.settings_buttonCommandQueue);
            buttonDesignGuide = FindViewById<TextView>(Resource.Id.settings_buttonDesignGuide);
            var swipeRefreshUsage = FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.settings_swipeRefreshUsage);
            // Pull-to-refresh reads every shown value again. The spinner is cleared right away
            // because DataBindInternal runs synchronously.
            swipeRefreshUsage.Refresh += delegate
            {
                DataBindInternal();
                swipeRefreshUsage.Refreshing = false;
            };

            buttonMyChecklists.Click += delegate
            {
                StartActivity(typeof(MyChecklistsManageActivity));
            };

            // The tooltip is built once and anchored to the top right of the help icon. Each tap
            // on the icon toggles it.
            var tooltipBuilder = new AndroidTooltipBuilder(this);
            tooltipBuilder.SetAnchor(imageMyChecklistsHelp, Android.Views.GravityFlags.Right | Android.Views.GravityFlags.Top);
            tooltipBuilder.SetText(Resource.String.Settings_MyChecklists_HelpText);
            imageMyChecklistsHelp.Click += delegate
            {
                tooltipBuilder.Toogle();
            };

            // Sign-out does nothing when there is no context. The displayed username is recorded
            // before the token is cleared and the context is invalidated, so the event still
            // carries the name.
            buttonLogout.Click += (sender, args) =>
            {
                if(VelocityApplication.Context != null)
                {
                    UserActions.RecordAuthenticationEvent("User Logged Out", textviewUser.Text);
                    AndroidApplicationContextProvider.ClearToken();
                    VelocityApplication.Context.Invalidate();
                }
            };

            // The My Checklists area appears only when the configuration has the MyChecklists
            // module. The diagnostic areas follow the flag read above.
            viewMyChecklistsArea.SetVisible(ApplicationConfigurationUtilities.HasModule(ApplicationModules.MyChecklists), true);
            viewConfigurationArea.SetVisible(diagnosticMode, true);
            viewUsageArea.SetVisible(diagnosticMode, true);
            // The update check is only queued here, at high priority, through the command
            // registrar. This click does not run the check itself.
            buttonConfigurationCheckVersionButton.Click += delegate
            {
                CommandRegistrar.RegisterCommand(
                    new HasConfigurationUpdatedCommand(VelocityApplication, true),
                    Priority.High
                );
            };

            buttonUsage.Click += delegate
            {
                StartActivity(typeof(UsageActivity));
            };

            buttonCommandQueue.Click += delegate
            {
                StartActivity(typeof(CommandQueueActivity));
            };

            buttonDesignGuide.Click += delegate
            {
                StartActivity(typeof(DesignGuideActivity));
            };

            // The first bind runs before the switch handlers are attached. Setting Checked during
            // this load therefore writes nothing back to settings.
            DataBindInternal();

            // Stored under "SyncOnWifi", which DataBindInternal reads with a default of false. The
            // write is skipped when there is no context or no settings.
            switchSyncOverWifi.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                if(VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
                {
                    VelocityApplication.Context.Settings.SetBooleanValue("SyncOnWifi", args.IsChecked);
                }
            };

            // Stored under "AllowPushNotifications", which DataBindInternal reads with a default
            // of true when the key is unset.
            switchPushNotifications.CheckedChange += delegate(object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                if(VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
                {
                    VelocityApplication.Context.Settings.SetBooleanValue("AllowPushNotifications", args.IsChecked);
                }
            };
        }

        #endregion

        #region Event
        #endregion

        #region Method

        /// <summary>
        /// Each source has its own null check, so a missing source leaves its views as they were
        /// rather than clearing them. Called once from OnCreate and again on every swipe refresh.
        /// </summary>
        private void DataBindInternal()
        {
            if(VelocityApplication != null)
            {
                if(VelocityApplication.Context != null)
                {
                    // Partner ID and username are filled only when the context implements
                    // IIdentityContext. Otherwise those views keep their earlier text.
                    PrineVan.Mobile.Hub.Context.IIdentityContext identityProvider = VelocityApplication.Context as PrineVan.Mobile.Hub.Context.IIdentityContext;
                    if(identityProvider != null)
                    {
                        textviewPartnerID.Text = identityProvider.PartnerId;
                        textviewUser.Text = identityProvider.Username;
                    }

                    if(VelocityApplication.Context.Settings != null)
                    {
                        // A stored 0, which is also the default when unset, means no location. The
                        // repository lookup is then skipped and the text is empty. An ID with no
                        // matching entity also shows empty text.
                        var primaryLocationId = VelocityApplication.Context.Settings.GetIntegerValue("PrimaryLocation", 0);
                        LocationEntity location = primaryLocationId == 0 ? null : Repository.GetSingle<LocationEntity, int>(primaryLocationId);
                        textviewPrimaryLocation.Text = (location == null) ? string.Empty : location.Location;
                        switchSyncOverWifi.Checked = VelocityApplication.Context.Settings.GetBooleanValue("SyncOnWifi", false);
                        DateTime? lastConnected = VelocityApplication.Context.Settings.GetDateValue("LastConnected");
                        textviewLastConnected.Text = VelocityApplication.FormatDateTime(lastConnected);
                        switchPushNotifications.Checked = VelocityApplication.Context.Settings.GetBooleanValue("AllowPushNotifications", true);
                        DateTime? lastConfigurationUpdateCheck = VelocityApplication.Context.Settings.GetDateValue("ConfigurationVersionLastChecked");
                        // The last-checked time is converted to local time before formatting.
                        // LastConnected above is passed to FormatDateTime without this conversion.
                        if(lastConfigurationUpdateCheck.HasValue) lastConfigurationUpdateCheck = lastConfigurationUpdateCheck.Value.ToLocalTime();
                        textviewConfigurationVersionLastChecked.Text = VelocityApplication.FormatDateTime(lastConfigurationUpdateCheck);
                        // Shows "0" when no database version is stored.
                        textviewDatabaseVersion.Text = VelocityApplication.Context.Settings.GetIntegerValue("SQLiteDatabaseVersion", 0).ToString();
                    }
                }

                if(VelocityApplication.Properties != null)
                {
                    // Shows "N/A" when the application version is unset.
                    textviewAppVersion.Text = VelocityApplication.Properties.GetTextValue("ApplicationVersion", "N/A");
                }

                // Device model and version come from application-level settings, not the context's
                // settings. They are therefore shown even when there is no signed-in context.
                if(VelocityApplication.Settings != null)
                {
                    var deviceType = VelocityApplication.Settings.GetTextValue("DeviceModel", string.Empty);
                    var deviceVersion = VelocityApplication.Settings.GetTextValue("DeviceVersion", string.Empty);
                    textviewDeviceModel.Text = deviceType;
                    textviewDeviceVersion.Text = deviceVersion;
                }

                // The version and ApplicableOn date, shown in local time, are filled only when a
                // current configuration exists. Otherwise those views are left unchanged.
                ConfigurationEntity configuration = ConfigurationUtilities.GetCurrentConfiguration(null);
                if(configuration != null)
                {
                    textviewConfigurationVersion.Text = configuration.Version;
                    textviewConfigurationLastModified.Text = VelocityApplication.FormatDateTime(configuration.ApplicableOn.ToLocalTime());
                }
            }
        }

        #endregion
    }
}
