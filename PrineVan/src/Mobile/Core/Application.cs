/*
 * Drives the app's startup lifecycle as a state machine that moves from New to PendingContext or
 * HasContext, then HasConfig, then Ready, and publishes the injected providers as process-wide
 * defaults. Run loads a persisted context and ApplyContext validates and persists it, opens
 * storage and calls LoadConfiguration. LoadConfiguration hands its result to ApplyConfiguration,
 * which on success calls OnReady and schedules the Ready services. Invalidated events from the
 * context or configuration step the state back and unschedule services, but only while the app is
 * Ready. While Lock holds the app at Ready, that state change is recorded and replayed by Unlock.
 */
using System;

using PrineVan.Mobile.Core.Attachment;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Connectivity;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Messaging;
using PrineVan.Mobile.Core.Service;
using PrineVan.Mobile.Core.Service.Provider;
using IStoppableServiceJob = PrineVan.Mobile.Core.Service.Job.IStoppableServiceJob;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.UI.Actions.ActionSegments;
using PrineVan.Mobile.Core.UI.Prompt;

namespace PrineVan.Mobile.Core
{
    /// <summary>
    /// Subclasses implement the abstract callbacks, which run synchronously inside Run,
    /// ApplyContext, ApplyConfiguration and the invalidation handlers.
    /// </summary>
    public abstract class Application : IApplication, IConnectable, IDisposable
    {
        /// <summary>
        /// Ready is the only state in which Lock takes effect and the invalidation handlers do
        /// anything.
        /// </summary>
        private enum ApplicationState
        {
            New,
            PendingContext,
            HasContext,
            HasConfig,
            Ready
        };

        /// <summary>
        /// Set to New only in the constructor; every later assignment moves it to one of the other
        /// states.
        /// </summary>
        private ApplicationState state;
        /// <summary>
        /// True between Lock and Unlock, and only ever set while the state is Ready.
        /// </summary>
        private bool locked;
        /// <summary>
        /// The state change deferred while locked: PendingContext for a context invalidation,
        /// HasConfig for a configuration one. A deferred context invalidation is never replaced by
        /// a configuration one.
        /// </summary>
        private ApplicationState? pendingTransitionToState;

        #region IConnectable

        /// <summary>
        /// Supplied by the platform subclass and read through Connection on every IsConnected call,
        /// so the value is never cached here.
        /// </summary>
        protected abstract ConnectionType GetConnection();
        public ConnectionType Connection
        {
            get { return GetConnection(); }
        }

        #endregion

        #region ApplicationUsageMonitor

        public IApplicationUsageMonitor Monitor { get; private set; }

        #endregion

        #region Context

        protected IApplicationContextProvider ContextProvider { get; private set; }

        public IApplicationContext Context { get; private set; }

        /// <summary>
        /// Called by Run when ContextProvider.Load returns null, after the state has become
        /// PendingContext; a context obtained later enters through the protected ApplyContext.
        /// </summary>
        protected abstract void OnContextNotLoaded();

        /// <summary>
        /// Extra subclass check that runs only after the context's own Validate passes. Returning
        /// false leaves the state, storage and configuration untouched and triggers no callback.
        /// </summary>
        protected abstract bool ValidationContextInternal();

        /// <summary>
        /// Called after the state is set back to PendingContext; the rejected context stays in
        /// Context with its Invalidated handler still attached.
        /// </summary>
        protected abstract void OnContextValidationFailed();

        /// <summary>
        /// The first five providers throw if null, and every other provider, including properties
        /// and settings, falls back to its Empty instance, so those properties and the global
        /// defaults are never null. Each construction overwrites the static defaults (service
        /// provider, scheduler, usage monitor, sender, attachments, strings, redirect, prompt
        /// builder), so the most recently constructed Application is the one they point to.
        /// </summary>
        public Application(IApplicationContextProvider contextProvider,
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
        {
            if (contextProvider == null)
            {
                throw new ArgumentNullException("contextProvider");
            }

            if (configProvider == null)
            {
                throw new ArgumentNullException("configProvider");
            }

            if (serviceScheduler == null)
            {
                throw new ArgumentNullException("serviceScheduler");
            }

            if (storageProvider == null)
            {
                throw new ArgumentException("storageProvider");
            }

            if (usageMonitor == null)
            {
                throw new ArgumentNullException("usageMonitor");
            }

            ContextProvider = contextProvider;
            ConfigurationProvider = configProvider;

            // Set up default service provider.
            ApplicationServiceProvider.DefaultProvider = new ServiceProvider();
            ServiceScheduler = serviceScheduler;
            ApplicationServiceScheduler.DefaultScheduler = serviceScheduler ?? EmptyServiceScheduler.Instance;

            StorageProvider = storageProvider;

            Monitor = usageMonitor;
            ApplicationUsage.DefaultMonitor = Monitor;

            MessageSender = messageSender ?? EmptyApplicationMessageSender.Instance;
            ApplicationMessageSender.DefaultSender = MessageSender;

            AttachmentProvider = attachmentProvider ?? EmptyApplicationAttachmentProvider.Instance;
            ApplicationAttachmentProvider.DefaultProvider = AttachmentProvider;

            StringProvider = stringProvider ?? EmptyStringProvider.Instance;
            ApplicationStringProvider.DefaultProvider = StringProvider;

            ApplicationFormRedirectProvider.Current = redirectProvider ?? EmptyFormRedirectProvider.Instance;

            ApplicationFormPromptBuilder.Builder = promptBuilder ?? EmptyPromptBuilder.Instance;

            Properties = properties ?? EmptyPropertyProvider.Instance;

            Settings = settings ?? EmptySettingProvider.Instance;
            // Writes false to the DiagnosticMode setting through Settings, so every construction
            // resets diagnostic mode.
            DiagnosticModeEnabled = false;

            // Initial state is "New"
            state = ApplicationState.New;
            ApplicationUsage.Debug("Application State: New", null);
        }

        /// <summary>
        /// Runs synchronously: with a valid persisted context, storage setup, configuration
        /// loading, OnReady and service scheduling can all complete before Run returns.
        /// </summary>
        public void Run()
        {
            ApplicationUsage.Debug("Application Running", null);

            // Attempt to load a persisted context.
            var context = ContextProvider.Load();
            if (context != null)
            {
                // Persisted context loaded, apply it
                ApplyContext(context);
            }
            else
            {
                // No context - set to Pending Context and let subclass know.
                state = ApplicationState.PendingContext;
                ApplicationUsage.Debug("Application State: Pending Context", null);
                OnContextNotLoaded();
            }
        }

        /// <summary>
        /// The Invalidated handler moves from any previous context to the new one before
        /// validation, so a context that then fails validation can still raise Invalidated into
        /// this class. Storage opened for an earlier context is not disposed here.
        /// </summary>
        protected void ApplyContext(IApplicationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (Context != null)
            {
                Context.Invalidated -=
                    HandleContextInvalidated;
            }

            Context = context;
            Context.Invalidated +=
                HandleContextInvalidated;

            ApplicationUsage.Debug("Application context applied", null);

            // Both checks must pass to advance: the context's Validate first, then the subclass's
            // ValidationContextInternal.
            if (context.Validate())
            {
                /* Valid context, proceed with working state */
                if (ValidationContextInternal())
                {
                    // The order is fixed: the state becomes HasContext, the context is persisted,
                    // storage is opened for it, and then configuration is loaded, which reads
                    // Context.Settings.
                    state = ApplicationState.HasContext;
                    ApplicationUsage.Debug("Application State: Has Context", null);

                    // Persist the context
                    ContextProvider.Persist(context);
                    ApplicationUsage.Debug("Application context persisted", null);

                    InitializeStorage(context);
                    ApplicationUsage.Debug("Application storage initialized", null);

                    LoadConfiguration();
                }
            }
            else
            {
                /* Invalid context - just go back to pending */
                ApplicationUsage.Debug("Application context validation failed.", null);

                state = ApplicationState.PendingContext;
                ApplicationUsage.Debug("Application State: Pending Context", null);

                OnContextValidationFailed();
            }
        }

        /// <summary>
        /// Loads the existing store for this context and creates one when Load returns null. It
        /// then makes the store current for both Storage and Repository and upgrades its schema.
        /// </summary>
        private void InitializeStorage(IApplicationContext context)
        {
            if (StorageProvider == null)
            {
                throw new ArgumentNullException("StorageProvider");
            }

            // Obtain & initialize the storage provider
            var storage = StorageProvider.Load(context);
            if (storage == null)
            {
                storage = StorageProvider.Create(context);
            }

            // Storage and Repository.Context are set before TryUpgradeStorage runs. The storage
            // must implement IVersionableStorage or the cast throws InvalidCastException, and a
            // false upgrade result only skips the debug message.
            Storage = storage;
            Repository.Context = Storage;

            // Upgrade the storage to the latest version supported.
            if (((IVersionableStorage)Storage).TryUpgradeStorage())
            {
                ApplicationUsage.Debug("Storage Upgrade completed successfully", null);
            }
        }

        /// <summary>
        /// Storage and Repository.Context become null at once, while Dispose runs on a thread-pool
        /// task that is not awaited, so this call returns before the old storage has finished
        /// closing.
        /// </summary>
        private void DisposeStorage()
        {
            if (Storage != null)
            {
                // Copied to a local so the lambda still disposes this instance after the property
                // is cleared on the next line.
                var dstorage = Storage;
                Storage = null;
                Repository.Context = null;
                System.Threading.Tasks.Task.Run(() => dstorage.Dispose());
            }
        }


        public IApplicationStorageProvider StorageProvider { get; private set; }

        /// <summary>
        /// The instance of storage provided by the storage provider.  All orm entities 
        /// that are persisted will obtain their storage context from this
        /// </summary>
        public IApplicationStorage Storage { get; private set; }

        #endregion

        #region Configuration

        protected IApplicationConfigurationProvider ConfigurationProvider { get; private set; }

        public IApplicationConfiguration Configuration { get; private set; }

        /// <summary>
        /// A persisted configuration is refreshed through GetUpdateConfiguration only when
        /// IsConnected; otherwise it is used as is. With nothing persisted, the provider's default
        /// is used. The refresh and default paths stamp ConfigurationVersionLastChecked in UTC,
        /// whereas LastConnected and LastActivity use local time.
        /// </summary>
        private void LoadConfiguration()
        {
            // The hook runs before any provider call, so it also runs when the configuration later
            // fails validation.
            OnPreConfigurationLoading();

            var configuration = ConfigurationProvider.Load();
            if (configuration != null)
            {
                // IsConnected has a side effect: a true result also stamps LastConnected.
                if (IsConnected())
                {
                    // The refreshed result replaces the persisted one. If it comes back null, the
                    // app dies below even though a persisted configuration existed.
                    configuration = ConfigurationProvider.GetUpdateConfiguration(configuration);

                    if (Context != null && Context.Settings != null)
                        Context.Settings.SetDateValue("ConfigurationVersionLastChecked", DateTime.UtcNow);

                    ApplicationUsage.Debug("Application configuration updated.", null);
                }
            }
            else
            {
                configuration = ConfigurationProvider.GetDefaultConfiguration();

                if (Context != null && Context.Settings != null)
                    Context.Settings.SetDateValue("ConfigurationVersionLastChecked", DateTime.UtcNow);

                ApplicationUsage.Debug("Default application configuration loaded.", null);
            }

            // A null here can only come from the update call or a null default. Either path ends
            // in OnApplicationDeath without advancing the state.
            if (configuration != null)
            {
                ApplyConfiguration(configuration);
            }
            else
            {
                ApplicationUsage.Record(new ApplicationUsageEvent(ApplicationUsageEventType.Error, "Configuration null after loading."));
                OnApplicationDeath();
            }
        }

        // Override in subclass to provide pre configuration loading
        protected abstract void OnPreConfigurationLoading();

        /// <summary>
        /// The configuration is adopted and its Invalidated handler attached before validation. The
        /// state becomes HasConfig even when validation then fails.
        /// </summary>
        protected void ApplyConfiguration(IApplicationConfiguration config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            if (Configuration != null)
            {
                Configuration.Invalidated -= HandleConfigurationInvalidated;
            }

            Configuration = config;
            Configuration.Invalidated += HandleConfigurationInvalidated;

            ApplicationUsage.Debug("Application configuration applied.", null);

            state = ApplicationState.HasConfig;
            ApplicationUsage.Debug("Application State: Has Configuration", null);

            // Only a valid configuration is persisted. OnReady runs before the Ready services are
            // scheduled, so the subclass reacts first.
            if (config.Validate())
            {
                ConfigurationProvider.Persist(config);

                state = ApplicationState.Ready;
                ApplicationUsage.Debug("Application State: Ready", null);

                // Subclass extension point
                OnReady();

                // Schedule services.
                ServiceScheduler.ScheduleServices(ServiceScheduleCondition.Ready);
            }
            else
            {
                OnConfigurationValidationFails();
            }
        }

        /// <summary>
        /// Records an error, clears the configuration provider, then calls OnApplicationDeath; an
        /// override replaces all three steps.
        /// </summary>
        protected virtual void OnConfigurationValidationFails()
        {
            ApplicationUsage.Record(new ApplicationUsageEvent(ApplicationUsageEventType.Error, "Application configuration validation failed."));
            if (ConfigurationProvider != null)
            {
                ConfigurationProvider.Clear();
            }

            OnApplicationDeath();
        }

        protected abstract void OnConfigurationInvalidated();
        protected abstract void OnReady();
        protected abstract void OnApplicationDeath();

        /// <summary>
        /// Attached in ApplyContext; InvalidateContext ignores the event unless the state is Ready.
        /// </summary>
        private void HandleContextInvalidated(object sender, EventArgs e)
        {
            ApplicationUsage.Debug("Application context invalidated.", null);
            InvalidateContext();
        }

        /// <summary>
        /// Attached in ApplyConfiguration; InvalidateConfiguration ignores the event unless the
        /// state is Ready.
        /// </summary>
        private void HandleConfigurationInvalidated(object sender, EventArgs e)
        {
            ApplicationUsage.Debug("Application configuration invalidated.", null);
            InvalidateConfiguration();
        }

        /// <summary>
        /// Services are unscheduled, and the command queue job is stopped immediately, even while
        /// locked. The rest of the teardown (persisting the context, disposing storage, returning
        /// to PendingContext and the callbacks) is deferred to Unlock when locked.
        /// </summary>
        private void InvalidateContext()
        {
            if (state == ApplicationState.Ready)
            {
                // Unschedule the services.
                // Stop the commander service
                ServiceScheduler.UnscheduleServices(ServiceScheduleCondition.Ready);
                IService serv;
                // The job is stopped only when a service named CommandQueueService is registered
                // and its job implements IStoppableServiceJob; otherwise nothing is stopped.
                if (ApplicationServiceProvider.TryGetService("CommandQueueService", out serv)
                    && serv.Job != null
                    && serv.Job is IStoppableServiceJob)
                {
                    ((IStoppableServiceJob)serv.Job).Stop();
                }

                if (locked)
                {
                    // Overwrites any deferred HasConfig, so Unlock then performs only the context
                    // teardown.
                    pendingTransitionToState = ApplicationState.PendingContext;
                }
                else
                {
                    // Has a valid context, go back to pending.
                    OnPreContextInvalidated();

                    // The context is persisted once more before storage is disposed and before the
                    // subclass callbacks run.
                    this.ContextProvider.Persist(Context);

                    DisposeStorage();

                    state = ApplicationState.PendingContext;
                    ApplicationUsage.Debug("Application State: Pending Context", null);

                    //  Subclass extensipon
                    OnContextInvalidated();

                    // Cleared after OnContextInvalidated so that the subclass can still read the
                    // old context in that callback. The Invalidated handler is detached here,
                    // because the next ApplyContext cannot reach it once Context is null.
                    Context.Invalidated -= HandleContextInvalidated;
                    Context = null;
                }
            }
        }

        protected virtual void OnPreContextInvalidated()
        {
        }

        protected abstract void OnContextInvalidated();

        /// <summary>
        /// Steps back from Ready to HasConfig and immediately asks the provider for an update,
        /// re-entering ApplyConfiguration. If the update validates, the app returns to Ready and
        /// its services are scheduled again.
        /// </summary>
        private void InvalidateConfiguration()
        {
            if (state == ApplicationState.Ready)
            {
                // Unschedule the services.
                ServiceScheduler.UnscheduleServices(ServiceScheduleCondition.Ready);

                if (locked)
                {
                    // Keeps an already deferred context invalidation, which takes precedence over
                    // this one.
                    if (!pendingTransitionToState.HasValue)
                    {
                        pendingTransitionToState = ApplicationState.HasConfig;
                    }
                }
                else
                {
                    // Has configuration is fully functional valid read state, configuration invalidtion
                    // only impacts application on advances state (i.e. Is Ready)
                    state = ApplicationState.HasConfig;
                    ApplicationUsage.Debug("Application State: Has Configuration", null);

                    // Subclass extension
                    OnConfigurationInvalidated();

                    // attempt to update configuration
                    var config = ConfigurationProvider.GetUpdateConfiguration(Configuration);
                    // A null update is fatal: an error is recorded and OnApplicationDeath runs
                    // while the state stays HasConfig.
                    if (config != null)
                    {
                        ApplyConfiguration(config);
                    }
                    else
                    {
                        ApplicationUsage.Record(new ApplicationUsageEvent(ApplicationUsageEventType.Error, "Configuration null after updating."));
                        OnApplicationDeath();
                    }
                }
            }
        }

        #endregion


        #region Lock / Unlock

        /// <summary>
        /// Ignored unless the state is Ready. While locked, invalidations still unschedule or stop
        /// work but defer the state change.
        /// </summary>
        public void Lock()
        {
            if (state == ApplicationState.Ready)
            {
                locked = true;
                OnLocked();
            }
        }

        protected virtual void OnLocked()
        {
            ApplicationUsage.Debug("Application locked", null);
        }

        /// <summary>
        /// Takes effect only when locked and still Ready. locked is cleared before the replay, so
        /// the replayed Invalidate call takes its unlocked branch instead of deferring again, and
        /// OnUnlocked runs before that replay.
        /// </summary>
        public void Unlock()
        {
            if (locked
                && state == ApplicationState.Ready)
            {
                locked = false;
                OnUnlocked();

                if (pendingTransitionToState.HasValue)
                {
                    ApplicationUsage.Debug("Performing transition made while locked", null);
                    switch (pendingTransitionToState.Value)
                    {
                        case ApplicationState.PendingContext:
                            InvalidateContext();
                            break;
                        case ApplicationState.HasConfig:
                            InvalidateConfiguration();
                            break;
                    }

                    // Cleared only after the replay, which can already have gone through
                    // ApplyConfiguration and OnReady.
                    pendingTransitionToState = null;
                }
            }
        }

        protected virtual void OnUnlocked()
        {
            ApplicationUsage.Debug("Application unlocked", null);
        }

        #endregion

        #region IApplication
        #region Service Queries

        /// <summary>
        /// True once the state has left New. A context that passes Validate but fails
        /// ValidationContextInternal leaves the state New, so this stays false.
        /// </summary>
        public bool IsRunning()
        {
            return (state != ApplicationState.New);
        }

        /// <summary>
        /// Reports false when Ready but locked with a deferred transition, because that transition
        /// will take effect at Unlock.
        /// </summary>
        public bool IsReady()
        {
            return (state == ApplicationState.Ready)
                    && !(locked && pendingTransitionToState.HasValue);
        }

        public bool IsLocked()
        {
            return locked;
        }

        /// <summary>
        /// Cellular alone counts as connected unless SyncOnWifi is true; Wi-Fi (also alongside
        /// cellular) and Ethernet count as connected, no connection as disconnected. A connected
        /// result also stamps LastConnected in local time.
        /// </summary>
        public bool IsConnected()
        {
            // ConnectionType is tested as bit flags: Cellular must match exactly, any value with
            // the Wifi bit counts, and Ethernet must match exactly. So Ethernet combined with
            // Cellular but without Wi-Fi is not connected. Without a context, SyncOnWifi reads as
            // false and plain cellular counts as connected.
            var connected = false;
            var connection = Connection;
            if (connection == ConnectionType.CellularNetwork)
            {
                var wifiOnly = Context != null && Context.Settings != null ? Context.Settings.GetBooleanValue("SyncOnWifi", false) : false;
                connected = !wifiOnly;
            }
            else if (((connection & ConnectionType.Wifi) == ConnectionType.Wifi) || (connection == ConnectionType.Ethernet))
            {
                connected = true;
            }

            // Log the connection
            if (connected && Context != null && Context.Settings != null)
                Context.Settings.SetDateValue("LastConnected", DateTime.Now);

            return connected;
        }

        /// <summary>
        /// Virtual; stamps LastActivity in local time and does nothing when there is no context or
        /// context settings.
        /// </summary>
        public virtual void LogLastActivity()
        {
            if (Context != null && Context.Settings != null)
                Context.Settings.SetDateValue("LastActivity", DateTime.Now);
        }

        #endregion

        // A collection of general application properties locally stored to the 
        // device and user.  No enforced persistence.
        public IPropertyProvider Properties { get; private set; }

        public ISettingProvider Settings { get; private set; }

        /// <summary>
        /// Not cached: each get reads the DiagnosticMode setting, defaulting to false when unset,
        /// and each set writes it.
        /// </summary>
        public bool DiagnosticModeEnabled
        {
            get { return GetDiagnosticMode(); }
            set { SetDiagnosticMode(value); }
        }

        private bool GetDiagnosticMode()
        {
            return Settings != null && Settings.GetBooleanValue("DiagnosticMode", false);
        }

        private void SetDiagnosticMode(bool value)
        {
            if (Settings != null)
            {
                Settings.SetBooleanValue("DiagnosticMode", value);
            }
        }

        /// <summary>
        /// Using the messaging subsystem within the entire application.  Users of the application
        /// interface should send messages through this property instead of referencing the default
        /// singleton to allow for loose coupling and testing
        /// </summary>
        public IMessageSender MessageSender { get; private set; }

        // Take responsibility for keepting persisted entity files (which are different from the main 
        // persisted data in the applcation's storage) in memory.
        public IAttachmentProvider AttachmentProvider { get; private set; }

        public IStringProvider StringProvider { get; private set; }

        public IServiceScheduler ServiceScheduler { get; private set; }
        #endregion


        #region IDisposable
        /// <summary>
        /// Disposes storage in the background, unschedules services for the combined Ready and
        /// NotReady conditions, and detaches the configuration handler. The state is left
        /// unchanged.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeStorage();
            ServiceScheduler.UnscheduleServices(ServiceScheduleCondition.Ready | ServiceScheduleCondition.NotReady);

            if (Configuration != null)
            {
                Configuration.Invalidated -=
                    HandleConfigurationInvalidated;
            }
        }
        #endregion
    }
}
