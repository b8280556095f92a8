namespace PrineVan.Mobile.Droid.Application
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Threading;
	using Activities;
	using Android.App;
	using Android.Content;
	using Android.Net;
	using Android.OS;
	using Android.Runtime;
	using Api;
	using Attachment;
	using Configuration;
	using Configuration.Models;
	using Configuration.Workflows;
	using Context;
	using Data.Checklist;
	using I18n;
	using Setting;
	using Storage;
	using Usage;
	using PrineVan.Mobile.Core.Attachment;
	using PrineVan.Mobile.Core.CommandQueue;
	using PrineVan.Mobile.Core.CommandQueue.Command;
	using PrineVan.Mobile.Core.CommandQueue.Handler;
	using PrineVan.Mobile.Core.Configuration;
	using PrineVan.Mobile.Core.Connectivity;
	using PrineVan.Mobile.Core.Context;
	using PrineVan.Mobile.Core.Context.Endpoint;
	using PrineVan.Mobile.Core.I18n;
	using PrineVan.Mobile.Core.Messaging;
	using PrineVan.Mobile.Core.Onboarding;
	using PrineVan.Mobile.Core.Service;
	using PrineVan.Mobile.Core.Service.Provider;
	using PrineVan.Mobile.Core.Setting;
	using PrineVan.Mobile.Core.Storage;
	using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
	using PrineVan.Mobile.Core.UI;
	using PrineVan.Mobile.Core.UI.Actions.ActionSegments;
	using PrineVan.Mobile.Core.UI.Prompt;
	using PrineVan.Mobile.Core.Usage;
	using PrineVan.Mobile.Droid.Application.Network;
	using PrineVan.Mobile.Droid.Application.Storage;
	using PrineVan.Mobile.Droid.Application.Usage;
	using PrineVan.Mobile.Droid.Controls;
	using PrineVan.Mobile.Droid.Controls.Prompt;
	using PrineVan.Mobile.Droid.Messaging;
	using PrineVan.Mobile.Droid.Services;
	using PrineVan.Mobile.Hub;
	using PrineVan.Mobile.Hub.CommandQueue.Handler;
	using PrineVan.Mobile.Hub.Context;
	using PrineVan.Mobile.Hub.Context.Endpoint;
	using PrineVan.Mobile.Hub.UI.Actions.ActionSegments;
	using Activity = Android.App.Activity;
    using Application = Android.App.Application;
    using PrineVan.Mobile.Hub.Api;

    [global::Android.App.Application(Debuggable = false)]
	public class AndroidApplication : Application
	{
		public static readonly string[] UnsafeCharacters = new string[] { "/" };

		protected static int DeathCount { get; set; }

		protected static int AllowableDeathCount
		{
			get
			{
				return 2;
			}
		}

		/// <summary>Initializes a new instance of the <see cref="AndroidApplication"/> class.</summary>
		/// <param name="javaReference">The Java reference.</param>
		/// <param name="transfer">The transfer.</param>
		public AndroidApplication(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		/// <summary>Initializes the application.</summary>
		public override void OnCreate()
		{
			base.OnCreate();
			AndroidApplication.StartVelocityApplication();
			// Reading Instance forces the monitor to be created at startup. The local variable is
			// not used otherwise.
			NetworkMonitor monitor = NetworkMonitor.Instance;
			this.RegisterActivityLifecycleCallbacks(new ActivityLifecycleHandler());
			// The receiver's manifest entry cannot hear the command state changes, which MessageSender
			// sends through the local broadcast manager, so it also listens there.
			Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).RegisterReceiver(new Messaging.BroadcastReceivers.ChecklistDownloadFailedBoardcastReceiver(), new IntentFilter("CommandFailed"));
		}

		/// <summary>Starts the velocity application.</summary>
		public static void StartVelocityApplication()
		{
			// Create the scheduler for recurring services
			ServiceScheduler scheduler = new ServiceScheduler();
			scheduler.RegisterService(new ConfigurationSyncService(), ServiceScheduleCondition.Context, BaseServiceScheduler.IntervalHour);
			scheduler.RegisterService(new PullResponsibilitiesService(), ServiceScheduleCondition.Context, BaseServiceScheduler.IntervalFifteenMinutes);
			scheduler.RegisterService(new TokenVerficiationService(), ServiceScheduleCondition.Context, BaseServiceScheduler.IntervalMinute);
			scheduler.RegisterService(new LogPersistingService(), ServiceScheduleCondition.Context, BaseServiceScheduler.IntervalFifteenMinutes);

			// Providers can only be created once, so that any singletons are only ever created once.
			new AndroidModelProvider();
			new AndroidWorkflowProvider();
			new AndroidChecklistQuestionProvider();
			CommandUtilities.RegisterCommandHandlerProvider(new CoreCommandHandlerProvider());
			CommandUtilities.RegisterCommandHandlerProvider(new NetworkCommandHandlerProvider());
			ActionSegmentUtilities.RegisterActionSegmentProvider(new ActionSegmentProvider());
			ActionSegmentUtilities.RegisterActionSegmentProvider(new HubActionSegmentProvider());

			// The constructor publishes itself as Current and creates the hub client. The
			// providers and handler registrations above must exist first.
			new VelocityApplication(
				new AndroidApplicationContextProvider(),
				new AndroidConfigurationProvider(),
				scheduler,
				new AndroidApplicationStorageProvider(),
				new AndroidLogApplicationUsageMonitor(),
				new AndroidPropertyProvider(),
				new AndroidSettingProvider(),
				new MessageSender(Context),
				new AttachmentProvider(),
				new AndroidStringProvider(Context.Resources),
				new AndroidRedirectProvider(Context),
				new AndroidPromptBuilder());

			// The queue service is registered by name after the application exists.
			ApplicationServiceProvider.RegisterService("CommandQueueService", new CommandQueueService());
		}

		private static void InitializeDebugMode()
		{
			TestNetworkCommandRequestHandler.TestResponses.Add("entityrecord", new Tuple<HttpStatusCode, string>(HttpStatusCode.InternalServerError, string.Empty));
			TestNetworkCommandRequestHandler.TestResponses.Add("entitydata", new Tuple<HttpStatusCode, string>(HttpStatusCode.OK, @"Sample Entity Data Response"));
			ApplicationNetworkCommandRequestHandler.DefaultHandler = new TestNetworkCommandRequestHandler(ApplicationNetworkCommandRequestHandler.DefaultHandler);
		}

		/// <summary>Restarts the velocity application by clearing all of the current state and triggering a full application reloading.</summary>
		public static void RestartVelocityApplication()
		{
			// Dispose must run first because it nulls Current. The constructor called from
			// StartVelocityApplication rejects a second live instance.
			VelocityApplication.Current.Dispose();

			StartVelocityApplication();

			// NewTask plus ClearTask wipes the existing back stack, so the user cannot navigate
			// back into activities bound to the disposed instance.
			Intent intent = new Intent(Application.Context, typeof(SplashActivity));
			intent.SetFlags(ActivityFlags.NewTask);
			intent.AddFlags(ActivityFlags.ClearTask);

			Application.Context.StartActivity(intent);
		}

		/// <summary>Represents a running Velocity application.</summary>
		public class VelocityApplication : Core.Application
		{
			public static VelocityApplication Current { get; private set; }

			private ConnectivityManager connectivityManager;

			protected ConnectivityManager ConnectivityManager
			{
				get
				{
					if (this.connectivityManager == null)
					{
						this.connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(global::Android.Content.Context.ConnectivityService);
					}

					return this.connectivityManager;
				}
			}

			public BaseActivity CurrentActivity { get; set; }

			public string LastCreatedActivityKey { get; set; }

			public IApplicationItemsHolder ApplicationItemsHolder { get; private set; }

			/// <summary>Initializes a new instance of the <see cref="VelocityApplication"/> class.</summary>
			/// <param name="contextProvider">The context provider.</param>
			/// <param name="configProvider">The config provider.</param>
			/// <param name="serviceScheduler">The service scheduler.</param>
			/// <param name="storageProvider">The environment storage provider.</param>
			/// <param name="properties">The device properties provider.</param>
			/// <param name="settings">The setting provider.</param>
			public VelocityApplication(
				IApplicationContextProvider contextProvider,
				IApplicationConfigurationProvider configProvider,
				IServiceScheduler serviceScheduler,
				IApplicationStorageProvider storageProvider,
				IApplicationUsageMonitor usageMonitor,
				IPropertyProvider properties,
				ISettingProvider settings,
				IMessageSender messageSender = null,
				IAttachmentProvider attachmentProvider = null,
				IStringProvider stringProvider = null,
				IRedirectProvider redirectProvider = null,
				FormPromptBuilderBase promptBuilder = null)
				: base(contextProvider, configProvider, serviceScheduler, storageProvider, usageMonitor, properties, settings, messageSender, attachmentProvider, stringProvider, redirectProvider, promptBuilder)
			{
				// Current is a process-wide singleton. RestartVelocityApplication must Dispose the
				// old instance, which clears Current, before StartVelocityApplication builds a new
				// one, or this throws.
				if (VelocityApplication.Current != null)
				{
					throw new InvalidOperationException("Only one instance of the Velocity Application can exist at a time.");
				}
				
				VelocityApplication.Current = this;

				this.ApplicationItemsHolder = new ApplicationItemsHolder();

				var endpoint = "https://hub.example/mobile/api/";
				// Load the endpoint url from settings before resorting to the default one, in case we are testing.
				if (this.Settings.TryGetTextValue("EndpointUrl", out string endpointUrl) && !string.IsNullOrEmpty(endpointUrl))
				{
					endpoint = endpointUrl;
				}
				Hub.Client = new ApiClient(new AndroidApiClientImplementation(this), endpoint);
			}

			public void SetContext(IApplicationContext context)
			{
				if (context == null)
				{
					throw new ArgumentNullException(nameof(context));
				}

				// A successful login clears the fatal-error counter, so earlier deaths do not
				// count against the new session.
				AndroidApplication.DeathCount = 0;

				string contextString = string.Empty;
				if (context is ILogContextProvider)
				{
					contextString = (context as ILogContextProvider).GetContext();
				}

				UserActions.RecordAuthenticationEvent("User Logged In", contextString);

				// ApplyContext runs on a pool thread so the caller, usually a UI activity, is not
				// blocked. The login event is recorded before the context is applied.
				ThreadPool.QueueUserWorkItem(new WaitCallback( (o) =>
				{
					this.ApplyContext(context);
				}));
			}

			/// <summary>Get the type of internet connection available.</summary>
			/// <returns>A constant identifying the connection type.</returns>
			protected override ConnectionType GetConnection()
			{
                if (this.ConnectivityManager != null)
				{
					// Define connections as none until we find otherwise
					bool hasMobileData = false;
					bool hasWifiData = false;
					bool hasInternetCapability = false;

					// Loop through networks
					foreach (Android.Net.Network network in this.ConnectivityManager.GetAllNetworks())
					{
						NetworkCapabilities capabilities = this.ConnectivityManager.GetNetworkCapabilities(network);

						if (capabilities.HasTransport(global::Android.Net.TransportType.Cellular))
						{
							hasMobileData = true;
						}

						if ((capabilities.HasTransport(global::Android.Net.TransportType.Wifi)) || (capabilities.HasTransport(global::Android.Net.TransportType.Ethernet)))
						{
							hasWifiData = true;
						}

						if (capabilities.HasCapability(NetCapability.Internet))
						{
							hasInternetCapability = true;
						}
					}

					// Without any network reporting internet capability, None is returned whatever
					// transports exist.
					if (!hasInternetCapability)
					{
						return ConnectionType.None;
					}
					else if (hasMobileData && hasWifiData)
					{
						return ConnectionType.MobileData | ConnectionType.Wifi;
					}
					else if (hasMobileData)
					{
						return ConnectionType.MobileData;
					}
					else if (hasWifiData)
					{
						return ConnectionType.Wifi;
					}
				}

				// This is reached when the manager is unavailable, or when internet is present but
				// no transport flag was set.
				return ConnectionType.None;
			}

			/// <summary>Called when the context is not loaded.</summary>
			protected override void OnContextNotLoaded()
			{
				this.StartActivity(typeof(PartnerIdActivity));
			}

			/// <summary>Called when the context validation failed.</summary>
			protected override void OnContextValidationFailed()
			{
				this.StartActivity(typeof(PartnerIdActivity));
			}

			/// <summary>Called when the context has been invalidated, but prior to creating the new context.</summary>
			/// <remarks>This is useful for writing usage data before the usage data is wiped.</remarks>
			protected override void OnPreContextInvalidated()
			{
				// Events are copied with ToList before handling, so ClearEvents cannot disturb the
				// enumeration. They are written out here because the usage data is wiped once the
				// context is invalidated.
				if (base.Monitor != null)
				{
					ApplicationUsageEventHandler handler = new ApplicationUsageEventHandler(this);
					foreach (Core.Usage.IApplicationUsageEvent entry in base.Monitor.ToList())
					{
						handler.TryHandleEvent(entry);
					}

					// Clearing after handling stops events from being handled twice.
					base.Monitor.ClearEvents();
				}
			}


			/// <summary>Called when the context has been invalidated.</summary>
			protected override void OnContextInvalidated()
			{
				Intent intent = this.CreateActivityIntent(typeof(PartnerIdActivity));
				// This makes a network call when connected. Without a connection, or without an
				// identity context, no upgrade flag is added.
				if (this.IsUpgradeRequired())
				{
					intent.PutExtra("UpgradeRequired", true);
				}

				// With allowBack false, ClearTask is applied so the partner setup screen becomes
				// the root of the task.
				this.StartActivity(intent, false, true);
			}
			
			/// <summary>Called when the configuration is loading.</summary>
			protected override void OnPreConfigurationLoading()
			{
				this.StartActivity(typeof(ConfigurationLoadingActivity), false, false);
			}

			/// <summary>Called when the configuration has been invalidated.</summary>
			protected override void OnConfigurationInvalidated()
			{
				this.StartActivity(typeof(ConfigurationLoadingActivity), false, false);
			}

			/// <summary>Called when the Application is ready for user interactions.</summary>
			protected override void OnReady()
			{
				// The running-commands state is reset before any queue work, so commands marked
				// running by an earlier session do not block the queue.
				CommandRegistrar.ResetRunningCommandsState();

				// First remove any commands we don't want to execute until ready being in the Configuration Loading process.
				if (this.IsConnected())
				{
					// This runs only when connected, so offline the pending command stays queued.
					CommandRegistrar.DeletePendingCommands(new string[] { "HasConfigurationUpdatedCommand" });
				}

				// Providers are registered against the current context before HasOnboardingProcess
				// is asked.
				OnboardingManager.Instance.RegisterProviders(this.Context);
				if (!OnboardingManager.Instance.HasOnboardingProcess())
				{
					this.StartActivity(typeof(HomeActivity));
				}
				else
				{
					var intent = this.CreateActivityIntent(typeof(OnboardingActivity));
					// allowBack true keeps the existing task instead of clearing it.
					this.StartActivity(intent, true, true);
				}

				if (this.IsConnected())
				{
					CommandRegistrar.RegisterCommand(new PullResponsibilitiesCommand());
				}

				// The queue runs once right away instead of waiting for its schedule, so commands
				// registered above are sent promptly.
				this.ServiceScheduler.ImmediatelyRunServiceOnce(new CommandQueueService());
			}

			/// <summary>Called when a Fatal error forced the application .</summary>
			protected override void OnApplicationDeath()
			{
				AndroidApplication.DeathCount++;
				// DeathCount is reset in SetContext and after the fatal dialog, so with
				// AllowableDeathCount at 2 only the first death after those points restarts
				// silently. The second death shows the fatal dialog instead of looping through
				// restarts.
				if (AndroidApplication.DeathCount < AndroidApplication.AllowableDeathCount)
				{
					AndroidApplication.RestartVelocityApplication();
				}
				else
				{
					CurrentActivity.RunOnUiThread(() =>
					{
						// CurrentActivity must be set and must be an Activity. The dialog is built
						// on its UI thread because this may be called from a background thread.
						new AlertDialog.Builder(CurrentActivity)
							.SetMessage(Resource.String.ErrorFatalMessage)
							.SetPositiveButton(Resource.String.LabelOk, (a, b) =>
							{
								// Persisting logs before resetting the counter keeps the record of
								// the failure. Returning to partner setup starts the user over.
								Current.ServiceScheduler.ImmediatelyRunServiceOnce(new LogPersistingService());
								AndroidApplication.DeathCount = 0;
								StartActivity(typeof(PartnerIdActivity));
							}).SetCancelable(false)
							.Show();
					});
				}
			}

			/// <summary>
			/// Unload the Velocity application
			/// </summary>
			public override void Dispose()
			{
				// Only a manager that was lazily created is disposed. The getter recreates one on
				// the next access if needed.
				if (this.connectivityManager != null)
				{
					this.connectivityManager.Dispose();
				}

				base.Dispose();
				// Current is cleared last, so base disposal can still reach this instance through
				// Current.
				VelocityApplication.Current = null;
			}

			/// <summary>
			/// Starts the activity non-forcefully, so that it doesn't need to redirect into some types of activities. Also it does not allow back
			/// functions or enter in an animation.
			/// </summary>
			/// <param name="activityType">Type of the activity.</param>
			public void StartActivity(Type activityType)
			{
				this.StartActivity(activityType, false, true);
			}

			/// <summary>Starts the activity.</summary>
			/// <param name="activityType">Type of the activity.</param>
			/// <param name="allowBack">if set to <c>true</c> [allow back].</param>
			public void StartActivity(Type activityType, bool allowBack, bool animateNewAcvitiy)
			{
				Intent intent = this.CreateActivityIntent(activityType);
				// SetFlags replaces any flags on the intent. The overload below adds NoAnimation and
				// ClearTask beside NewTask.
				intent.SetFlags(ActivityFlags.NewTask);
				this.StartActivity(intent, allowBack, animateNewAcvitiy);
			}

			/// <summary>Starts the activity.</summary>
			/// <param name="intent">The intent.</param>
			/// <param name="allowBack">if set to <c>true</c> [allow back].</param>
			public void StartActivity(Intent intent, bool allowBack, bool animateNewAcvitiy)
			{
				// animateNewAcvitiy false means the transition animation is suppressed.
				if (!animateNewAcvitiy)
				{
					intent.AddFlags(ActivityFlags.NoAnimation);
				}

				// allowBack false clears the task so Back cannot return to earlier screens; ClearTask
				// takes effect only beside NewTask.
				if (!allowBack)
				{
					intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
				}
				
				// CurrentActivity must be set before any navigation, or this throws.
				this.CurrentActivity.StartActivity(intent);
			}

			/// <summary>Creates the activity intent.</summary>
			/// <param name="activityType">Type of the activity.</param>
			/// <returns>A valid intent.</returns>
			protected Intent CreateActivityIntent(Type activityType)
			{
				return new Intent(Application.Context, activityType);
			}

			/// <summary>Called when the application is unlocked.</summary>
			protected override void OnUnlocked()
			{
				base.OnUnlocked();

				// Anything that has been Locked for the unlock perspective should now be unlocked.
				ApplicationRecordLocker.Instance.Unlock(RecordLockPerspective.Unlock);

				if (this.IsConnected())
				{
					// Restart any command queue services waiting on an unlock event
					CommandRegistrar.RestartDelayedCommands(new string[] { "RemoveRecordCommand", "PushRecordCommand", "PullRecordCommand" });
				}
			}

			/// <summary>
			/// Verifies that the context exists, isn't expired, and that the token and configuration are valid.
			/// </summary>
			/// <returns>
			/// The new state to put the application in.
			/// </returns>
			protected override bool ValidationContextInternal()
			{
				if (this.Context != null && this.Context is IIdentityContext)
				{
					IIdentityContext identityContext = this.Context as IIdentityContext;

					// Load the endpoint url from settings before resorting to a default one, in-case we are testing.
					string endpointUrl = null;
					// The settings value wins when present and non-empty. Otherwise the built-in
					// endpoint is used.
					if (!this.Settings.TryGetTextValue("EndpointUrl", out endpointUrl) || string.IsNullOrEmpty(endpointUrl))
					{
						endpointUrl = "https://hub.example/mobile/api/";
					}

					// Check and see if there is any new endpoint information for this client.
					IMobileEndpoint mobileEndpoint = null;
					// The remote lookup is skipped when offline. mobileEndpoint then stays null
					// and validation passes with the current endpoint.
					if (this.IsConnected() && identityContext != null &&
						new RemoteMobileEndpointProvider(true, endpointUrl).TryGetMobileEndpoint(identityContext.PartnerId, out mobileEndpoint) == false)
					{
						ApplicationUsage.Warn("OnContextValidated", "Was not able to request endpoint");
					}

					if (mobileEndpoint != null)
					{
						if (!mobileEndpoint.UgradeRequired)
						{
							// Update Api Endpoint and force a new network request
							Hub.Client.UpdateEndpoint(!string.IsNullOrEmpty(mobileEndpoint.BaseUrl) ? mobileEndpoint.BaseUrl : endpointUrl);
						}
						else
						{
							UserActions.RecordApplicationEvent("Mandatory Upgrade Message Displayed");

							this.CurrentActivity.RunOnUiThread(() =>
							{
								new AlertDialog.Builder(this.CurrentActivity)
									.SetTitle(Resource.String.BuildMandatoryUpgradeAvailableTitle)
									.SetMessage(Resource.String.BuildMandatoryUpgradeAvailableMessage)
									.SetPositiveButton(Resource.String.LabelYes, this.MandatoryUpgradeAlert_YesClick)
									.SetNegativeButton(Resource.String.LabelNo, this.MandatoryUpgradeAlert_NoClick)
									.SetCancelable(false)
									.Show();
							});

							// Validation fails while the non-cancelable upgrade dialog is shown.
							// Either button then routes to partner setup.
							return false;
						}
					}
				}

				return true;
			}

			private bool IsUpgradeRequired()
			{
				if (this.Context != null && this.Context is IIdentityContext)
				{
					IIdentityContext identityContext = this.Context as IIdentityContext;
					if (this.IsConnected() && identityContext != null)
					{
						// This always checks against the built-in endpoint and ignores the
						// EndpointUrl setting.
						return new RemoteMobileEndpointProvider(false, "https://hub.example/mobile/api/").IsMandatoryUpgradeRequired(identityContext.PartnerId);
					}
				}

				return false;
			}

			#region Mandatory Upgrade Dialog Listeners

			///<summary>Listener for mandatory upgrade alert message.</summary>
			private void MandatoryUpgradeAlert_YesClick(object sender, DialogClickEventArgs args)
			{
				this.StartActivity(typeof(PartnerIdActivity));
				// The partner setup screen is started before the store opens, so returning to the
				// app lands there.
				this.CurrentActivity.OpenPlayStore();
			}

			///<summary>Listener for mandatory upgrade alert message.</summary>
			private void MandatoryUpgradeAlert_NoClick(object sender, DialogClickEventArgs args)
			{
				this.StartActivity(typeof(PartnerIdActivity));
			}

			#endregion
		}

		/// <summary>Handler for application lifecycle callbacks.</summary>
		private class ActivityLifecycleHandler : Java.Lang.Object, Application.IActivityLifecycleCallbacks
		{
			/// <summary>Called when [activity created].</summary>
			/// <param name="activity">The activity.</param>
			/// <param name="savedInstanceState">State of the saved instance.</param>
			public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
			{
				// Do Nothing.
			}

			/// <summary>Called when [activity destroyed].</summary>
			/// <param name="activity">The activity.</param>
			public void OnActivityDestroyed(Activity activity)
			{
				// Unregister the service if the application isn't ready.
				if (AndroidApplication.VelocityApplication.Current != null && AndroidApplication.VelocityApplication.Current.IsReady() == false)
				{
					// While the app is not ready, context-bound recurring services are unscheduled
					// when an activity goes away. They are scheduled again when a context is
					// applied.
					AndroidApplication.VelocityApplication.Current.ServiceScheduler.UnscheduleServices(ServiceScheduleCondition.Context);
				}
			}

			/// <summary>Called when [activity paused].</summary>
			/// <param name="activity">The activity.</param>
			public void OnActivityPaused(Activity activity)
			{
				// Do Nothing.
			}

			/// <summary>Called when [activity resumed].</summary>
			/// <param name="activity">The activity.</param>
			public void OnActivityResumed(Activity activity)
			{
				// Allow splash and loading activities to close
				if (activity is IAutomaticallyCloseActivity || activity is IApplicationSetupActivity)
				{
					// Splash, loading and setup screens handle their own routing, so redirecting
					// them here would loop.
					return;
				}

				if (VelocityApplication.Current != null)
				{
					// Restart the entire application if the user switched away when the Velocity Application was closed.
					if (!VelocityApplication.Current.IsRunning())
					{
						VelocityApplication.Current.StartActivity(typeof(SplashActivity));
					}

					// If the application is missing a context, reset the application.
					else if (VelocityApplication.Current.Context == null)
					{
						VelocityApplication.Current.StartActivity(typeof(SplashActivity));
					}

					// If the application is missing the configuration, reset the application.
					else if (VelocityApplication.Current.Configuration == null)
					{
						VelocityApplication.Current.StartActivity(typeof(SplashActivity));
					}

					// Time to check if the application is ready to switch to.
					else if (!VelocityApplication.Current.IsReady())
					{
						// If the application is locked, and the activity that has focus isn't a form, do nothing.
						if (VelocityApplication.Current.IsLocked())
						{
							// Instead of redirecting to splash, just do nothing.
							if (activity is Activities.Form.IFormActivity || activity is Activities.Form.IFormInnerActivity)
							{
								return;
							}
						}

						VelocityApplication.Current.StartActivity(typeof(SplashActivity));
					}

					// Make sure any pending Commands are sent out to the Hub
					else if (CommandRegistrar.GetNextCommand() != null)
					{
						VelocityApplication.Current.ServiceScheduler.ImmediatelyRunServiceOnce(new CommandQueueService());
					}
				}
			}

			/// <summary>Called when [activity save instance state].</summary>
			/// <param name="activity">The activity.</param>
			/// <param name="outState">State of the out.</param>
			public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
			{
				// Do nothing.
			}

			/// <summary>Called when [activity started].</summary>
			/// <param name="activity">The activity.</param>
			public void OnActivityStarted(Activity activity)
			{
				// Do Nothing.
			}

			/// <summary>Called when [activity stopped].</summary>
			/// <param name="activity">The activity.</param>
			public void OnActivityStopped(Activity activity)
			{
				// Unregister the service if the application isn't ready.
				if (AndroidApplication.VelocityApplication.Current != null && AndroidApplication.VelocityApplication.Current.IsReady() == false)
				{
					AndroidApplication.VelocityApplication.Current.ServiceScheduler.UnscheduleServices(ServiceScheduleCondition.Context);
				}
			}
		}
	}

	public class ApplicationItemsHolder : IApplicationItemsHolder
	{
		/// <summary>Gets the items.</summary>
		/// <value>The items.</value>
		protected IDictionary<string, object> ItemsHolder { get; private set; }

		/// <summary>Initializes a new instance of the <see cref="ApplicationItemsHolder"/> class.</summary>
		public ApplicationItemsHolder()
		{
			this.ItemsHolder = new Dictionary<string, object>();
		}

		/// <summary>
		/// Registers the item.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="item">The item.</param>
		/// <exception cref="InvalidOperationException">The provided key is already being used.</exception>
		public void RegisterItem<T>(string key, T item)
		{
			// Keys are single-use. A duplicate registration throws instead of overwriting the
			// item.
			if (this.ItemsHolder.ContainsKey(key))
			{
				throw new InvalidOperationException("The provided key is already being used.");
			}

			this.ItemsHolder.Add(key, item);
		}

		/// <summary>Retrieves and removes an item by its key.</summary>
		/// <param name="key">The unique identifier for this item.</param>
		/// <returns>The associated object.</returns>
		public T RetrieveItem<T>(string key)
		{
			// A missing key returns default(T), which is null for reference types. Retrieval
			// removes the item, so a second retrieve also gets the default.
			T result = default(T);
			if (this.ItemsHolder.ContainsKey(key))
			{
				// A stored item of another type makes this cast throw InvalidCastException.
				result = (T)this.ItemsHolder[key];
				this.ItemsHolder.Remove(key);
			}

			return result;
		}
	}
}
