/*
 * Builds, refreshes and removes the application configuration kept in the local repository for one
 * language. The default and update requests each run a fetch on a thread-pool task inside a
 * repository transaction. A fetch posts forms, models and workflows requests to the hub, stores
 * each returned XML element as a configuration data row under a newly saved configuration entity,
 * and then lets a fixed set of data providers refresh their own data. Parts the hub does not
 * resend are moved over from the previous configuration; a missing part with no previous
 * configuration throws and rolls the whole fetch back. Persist then deletes every configuration
 * except the chosen one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Storage;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Configuration.Data;
using PrineVan.Mobile.Hub.Orm.Entities.Configuration;
using HubApi = PrineVan.Mobile.Hub.Api;

namespace PrineVan.Mobile.Hub.Configuration
{
    /// <summary>
    /// Application Configuration Provider Base Class
    /// </summary>
    public abstract class ApplicationConfigurationProvider : IApplicationConfigurationProvider
    {
        /// <summary>
        /// Gets the language code.
        /// </summary>
        /// <value>The language code.</value>
        protected abstract string LanguageCode { get; }

        /// <summary>
        /// Gets the configuration data providers.
        /// </summary>
        /// <value>The configuration data providers.</value>
        protected IEnumerable<IApplicationConfigurationDataProvider> ConfigurationDataProviders
        {
            get
            {
                // Each read returns a fresh lazy sequence, so every enumeration constructs new
                // provider instances.
                return GetConfigurationDataProviders();
            }
        }


        /// <summary>
        /// Triggered before retrieving the configuration.
        /// </summary>
        protected virtual void OnPreGetConfiguration()
        {

        }

        /// <summary>
        /// Runs after every fetch attempt, whether it returned or threw, because
        /// TryGetConfiguration calls it on both paths.
        /// </summary>
        protected virtual void OnPostGetConfiguration()
        {

        }


        /// <summary>
        /// Loads this instance.
        /// </summary>
        /// <returns>IApplicationConfiguration.</returns>
        public IApplicationConfiguration Load()
        {
            // Returns null when no configuration is stored for the current language code;
            // otherwise the stored entity is wrapped without contacting the hub.
            var config = ConfigurationUtilities.GetCurrentConfiguration(LanguageCode);
            if (config == null)
                return null;
            return new ApplicationConfiguration(config);
        }

        /// <summary>
        /// Persists the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public void Persist(IApplicationConfiguration configuration)
        {
            // Only an ApplicationConfiguration with a non-null entity is acted on; any other value
            // makes this a no-op.
            var appConfig = configuration as ApplicationConfiguration;
            if (appConfig != null && appConfig.Configuration != null)
            {
                //Remove previous configurations.
                Repository.Delete<ConfigurationEntity>(new EntityPredicateExpression<ConfigurationEntity>(c => c.Id != appConfig.Configuration.Id));
                Repository.Delete<ConfigurationDataEntity>(new EntityPredicateExpression<ConfigurationDataEntity>(c => c.ConfigurationId != appConfig.Configuration.Id));
            }
        }


        /// <summary>
        /// Clears the configuration.
        /// </summary>
        public void Clear()
        {
            // Data rows are deleted before the configuration entities that own them.
            Repository.DeleteAll<ConfigurationDataEntity>();
            Repository.DeleteAll<ConfigurationEntity>();
            
        }


        /// <summary>
        /// Gets the default configuration.
        /// </summary>
        /// <returns>IApplicationConfiguration.</returns>
        public IApplicationConfiguration GetDefaultConfiguration()
        {

            // Stays null if the task fails, so callers receive null rather than an exception.
            IApplicationConfiguration config = null;

            try
            {
                // The fetch runs on a thread-pool task and this call blocks on Wait until it
                // finishes; exceptions surfacing from the task are logged below.
                var thread = System.Threading.Tasks.Task.Run(() => config = GetDefaultConfigurationInternal());
                thread.Wait();
            }
            catch (Exception e)
            {
                ApplicationUsage.RecordError(e, "Error in GetDefaultConfiguration thread.");
            }

            return config;

        }


        /// <summary>
        /// Performs a full fetch with no previous configuration, so forms, models and workflows
        /// must all come back from the hub or the transaction is rolled back and null is returned.
        /// </summary>
        private IApplicationConfiguration GetDefaultConfigurationInternal()
        {
            IApplicationConfiguration config = null;
            try
            {
                Repository.BeginTransaction();
                ConfigurationEntity configEntity;
                // A null previous configuration sends no ModifiedSince date and disables every
                // fallback to earlier data.
                if (TryGetConfiguration(null, LanguageCode, out configEntity))
                {
                    config = new ApplicationConfiguration(configEntity);
                }
                Repository.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Undoes the new configuration entity and any data rows saved before the failure.
                Repository.RollbackTransaction();
                ApplicationUsage.RecordError(ex, "Failed Getting Default Configuration");
            }
            return config;
        }


        /// <summary>
        /// Gets the update configuration.
        /// </summary>
        /// <param name="currentConfig">The current configuration.</param>
        /// <returns>IApplicationConfiguration.</returns>
        public IApplicationConfiguration GetUpdateConfiguration(IApplicationConfiguration currentConfig)
        {

            IApplicationConfiguration config = null;

            try
            {
                // Blocks like GetDefaultConfiguration; if the task itself faults, null is returned
                // instead of the current configuration.
                var thread = System.Threading.Tasks.Task.Run(() => config = GetUpdateConfigurationInternal(currentConfig));
                thread.Wait();
            }
            catch (Exception e)
            {
                ApplicationUsage.RecordError(e, "Error in GetUpdateConfiguration thread.");
            }

            return config;
        }

        private IApplicationConfiguration GetUpdateConfigurationInternal(IApplicationConfiguration currentConfig)
        {

            // Starts as the caller's configuration, so no change on the hub or a failed fetch
            // returns it unchanged.
            var result = currentConfig;
            ConfigurationEntity conifg;

            var updatedConfig = result as ApplicationConfiguration;
            ConfigurationEntity previousConfig = null;
            if (updatedConfig != null && updatedConfig.Configuration != null)
            {
                previousConfig = updatedConfig.Configuration;
                // A configuration stored for another language is ignored, which turns this into a
                // full fetch for the current language.
                if (previousConfig.LanguageCode != LanguageCode)
                {
                    previousConfig = null;
                }
            }

            try
            {
                Repository.BeginTransaction();
                if (TryGetConfiguration(previousConfig, LanguageCode, out conifg))
                {
                    result = new ApplicationConfiguration(conifg);
                }
                Repository.CommitTransaction();
            }
            catch (Exception ex)
            {
                Repository.RollbackTransaction();
                ApplicationUsage.RecordError(ex, "Failed Updating Configuration");
            }


            return result;
        }

        /// <summary>
        /// Wraps the fetch with the pre and post hooks; the post hook runs exactly once, and any
        /// exception is rethrown for the caller's rollback.
        /// </summary>
        private bool TryGetConfiguration(ConfigurationEntity previousConfiguration, string languageCode, out ConfigurationEntity configuration)
        {
            var success = false;
            try
            {
                OnPreGetConfiguration();
                success = TryGetConfigurationInternal(previousConfiguration, languageCode, out configuration);
            }
            catch (Exception ex)
            {
                OnPostGetConfiguration();
                throw ex;
            }
            OnPostGetConfiguration();
            return success;
        }
        private bool TryGetConfigurationInternal(ConfigurationEntity previousConfiguration, string languageCode, out ConfigurationEntity configuration)
        {
            // The previous configuration's ApplicableOn becomes the ModifiedSince date of every
            // request; null means a full fetch.
            var lastUpdate = (previousConfiguration != null) ? (DateTime?)previousConfiguration.ApplicableOn : null;
            //Check if version has updated
            if (lastUpdate.HasValue)
            {
                var hasVersionUpdated = ConfigurationUtilities.HasConfigurationUpdated(lastUpdate);
                // An unknown answer (null) is treated like "not updated", so the previous entity
                // is returned with false and nothing is written.
                if (!hasVersionUpdated.HasValue || !hasVersionUpdated.Value)
                {
                    configuration = previousConfiguration;
                    return false;
                }
            }
            // Saved first so it has an Id that the new data rows can reference.
            configuration = new ConfigurationEntity();
            configuration.LanguageCode = languageCode;
            configuration.Save();
            string formsVersion;
            DateTime formsApplicableOn;
            // On a false return, formsVersion is null and formsApplicableOn is DateTime.MinValue.
            var formsUpdated = UpdateForms(lastUpdate, configuration.Id, out formsVersion, out formsApplicableOn);
            if (formsUpdated)
            {
                configuration.Version = formsVersion;
                configuration.ApplicableOn = formsApplicableOn;
            }
            else if (previousConfiguration != null)
            {
                //Previous Configuration
                configuration.Version = previousConfiguration.Version;
                configuration.ApplicableOn = previousConfiguration.ApplicableOn;
                var formType = Convert.ToInt32(ConfigurationDataType.Form);
                // Form rows are moved rather than copied: reassigning ConfigurationId leaves the
                // previous configuration without its forms.
                foreach (var c in Repository.GetCollection<ConfigurationDataEntity>(new EntityPredicateExpression<ConfigurationDataEntity>(c => c.ConfigurationId == previousConfiguration.Id && c.DataType == formType)))
                {
                    c.ConfigurationId = configuration.Id;
                    c.Save();
                }
            }
            else
            {
                // Thrown inside the caller's transaction, so the configuration saved above is
                // rolled back.
                throw new InvalidOperationException("No forms available for a full configuration");
            }
            
            string modelsVersion;
            DateTime modelsApplicableOn;
            if(UpdateModels(lastUpdate, configuration.Id, out modelsVersion, out modelsApplicableOn))
            {
                // Compares against the forms values; when forms were not updated these are null
                // and DateTime.MinValue, so mismatch warnings are logged.
                RecordVersion("Models", formsVersion, formsApplicableOn, modelsVersion, modelsApplicableOn);
            }
            else if(previousConfiguration != null)
            {
                //Previous Configuration
                MigratePreviousVersion(ConfigurationDataType.Model, previousConfiguration, configuration);
            }
            else
            {
                throw new InvalidOperationException("No models available for a full configuration");
            }

            DateTime configApplicableOn;
            // The returned applicableOn is always the current UTC time.
            UpdateConfigurationData(lastUpdate, formsUpdated, out configApplicableOn);
            // Example: forms LastModified 09:00 UTC with the call at 09:30 UTC sets ApplicableOn
            // to 09:30. When forms were unchanged, formsApplicableOn is MinValue, so ApplicableOn
            // always becomes the current time.
            if(configApplicableOn > formsApplicableOn)
            {
                configuration.ApplicableOn = configApplicableOn;
            }

            string workflowsVersion;
            DateTime workflowsApplicableOn;
            // A NotFound reply counts as updated, with an empty version and DateTime.MinValue, so
            // RecordVersion below may then log mismatch warnings.
            if (UpdateWorkflow(lastUpdate, configuration.Id, out workflowsVersion, out workflowsApplicableOn))
            {
                RecordVersion("Workflows", formsVersion, formsApplicableOn, workflowsVersion, workflowsApplicableOn);
            }
            else if (previousConfiguration != null)
            {
                //Previous Configuration
                MigratePreviousVersion(ConfigurationDataType.Workflow, previousConfiguration, configuration);
            }
            else
            {
                throw new InvalidOperationException("No workflows available for a full configuration");
            }

            // Persists the version and ApplicableOn chosen above; only this path returns true.
            configuration.Save();
            return true;
        }


        private bool UpdateForms(DateTime? since, int configId, out string version, out DateTime applicableOn)
        {

            var request = new HubApi.Data.FormsRequest()
            {
                LanguageCode = LanguageCode,
                ModifiedSince = since
            };

            string responseContent;
            // The trailing false argument is passed through to Hub.PostApiData unchanged.
            var statusCode = Hub.PostApiData("forms", request, out responseContent, false);

            // A missing status or a non-success status aborts the whole fetch by throwing.
            if (!statusCode.HasValue || !Hub.IsSuccessStatusCode(statusCode.Value))
            {
                throw new InvalidOperationException("Failed to retrieve forms");
            }

            // A success status other than OK, or an empty body, means nothing was sent, so the
            // caller falls back to the previous forms.
            if (statusCode.Value != System.Net.HttpStatusCode.OK || responseContent == null)
            {
                version = null;
                applicableOn = DateTime.MinValue;
                return false;
            }

            var xmlResponse = XElement.Parse(responseContent);
            if (xmlResponse == null)
            {
                version = null;
                applicableOn = DateTime.MinValue;
                return false;
            }

            var versionAttribute = xmlResponse.Attribute("Version");
            version = (versionAttribute != null) ? versionAttribute.Value : null;
            var dtAttribute = xmlResponse.Attribute("LastModified");
            DateTime dtValue;
            // LastModified is converted to UTC; when it is absent or unparsable, the current UTC
            // time is used.
            if (DateTime.TryParse((dtAttribute != null) ? dtAttribute.Value : null, out dtValue))
            {
                applicableOn = dtValue.ToUniversalTime();
            }
            else
            {
                applicableOn = DateTime.UtcNow;
            }

            // Each MobileForm child becomes one Form data row holding its full XML and its Name
            // attribute, which may be null.
            foreach (var formNode in xmlResponse.Elements("MobileForm"))
            {
                var nameAttribute = formNode.Attribute("Name");
                string name = (nameAttribute != null) ? nameAttribute.Value : null;
                new ConfigurationDataEntity()
                {
                    ConfigurationId = configId,
                    DataType = Convert.ToInt32(ConfigurationDataType.Form),
                    Data = formNode.ToString(),
                    Name = name
                }.Save();
            }
            return true;
            
        }



        private bool UpdateModels(DateTime? since, int configId, out string version, out DateTime applicableOn)
        {
            var request = new HubApi.Data.ModelDataRequest()
            {
                LanguageCode = LanguageCode,
                ModifiedSince = since
            };

            string responseContent;
            var statusCode = Hub.PostApiData("models", request, out responseContent, false);

            // Same rules as for forms: a missing or non-success status throws, and a non-OK
            // success or an empty body returns false.
            if (!statusCode.HasValue || !Hub.IsSuccessStatusCode(statusCode.Value))
            {
                throw new InvalidOperationException("Failed to retrieve models");
            }

            if (statusCode.Value != System.Net.HttpStatusCode.OK || responseContent == null)
            {
                version = null;
                applicableOn = DateTime.MinValue;
                return false;
            }

            var xmlResponse = XElement.Parse(responseContent);
            var versionKey = "Version";
            var lastmodifiedKey = "LastModified";
            var rootNodeKey = "Model";
            var nameKey = "Name";
            // Parsing and storage are delegated with the Model root and attribute names.
            return ParseAndStoreConfigurationData(configId, ConfigurationDataType.Model, responseContent, versionKey, lastmodifiedKey, rootNodeKey, nameKey, out version, out applicableOn);
        }

        private bool UpdateWorkflow(DateTime? since, int configId, out string version, out DateTime applicableOn)
        {
            var request = new HubApi.Data.WorkflowsRequest()
            {
                LanguageCode = LanguageCode,
                ModifiedSince = since
            };

            string responseContent;
            var statusCode = Hub.PostApiData("workflows", request, out responseContent, false);
            var versionKey = "Version";
            var lastmodifiedKey = "LastModified";
            var rootNodeKey = "WorkflowEntity";
            var nameKey = "Name";
            // NotFound is checked before any other status and returns true without storing rows.
            if (statusCode.HasValue && statusCode.Value == System.Net.HttpStatusCode.NotFound)
            {
                //Not Found is an acceptable exception
                version = string.Empty;
                applicableOn = DateTime.MinValue;
                return true;
            }

            // Any other non-OK status or an empty body returns false, so the caller migrates the
            // previous workflows or throws.
            if (statusCode.Value != System.Net.HttpStatusCode.OK || responseContent == null)
            {
                version = null;
                applicableOn = DateTime.MinValue;
                return false;
            }
            return ParseAndStoreConfigurationData(configId, ConfigurationDataType.Workflow, responseContent, versionKey, lastmodifiedKey, rootNodeKey, nameKey, out version, out applicableOn);
        }

        /// <summary>
        /// Shared by models and workflows: reads the version and date attributes from the root,
        /// then saves one row per matching child element under the given data type.
        /// </summary>
        private bool ParseAndStoreConfigurationData(int configId, ConfigurationDataType dataType, string responseContent, string versionKey, string lastmodifiedKey, string rootNodeKey, string nameKey, out string version, out DateTime applicableOn)
        {
            var xmlResponse = XElement.Parse(responseContent);
            if (xmlResponse == null)
            {
                version = null;
                applicableOn = DateTime.MinValue;
                return false;
            }

            var versionAttribute = xmlResponse.Attribute(versionKey);
            version = (versionAttribute != null) ? versionAttribute.Value : null;
            var dtAttribute = xmlResponse.Attribute(lastmodifiedKey);
            DateTime dtValue;
            // Same date rule as UpdateForms: parsed values are converted to UTC, otherwise the
            // current UTC time is used.
            if (DateTime.TryParse((dtAttribute != null) ? dtAttribute.Value : null, out dtValue))
            {
                applicableOn = dtValue.ToUniversalTime();
            }
            else
            {
                applicableOn = DateTime.UtcNow;
            }

            // Only direct children named rootNodeKey are stored; other elements are ignored.
            foreach (var formNode in xmlResponse.Elements(rootNodeKey))
            {
                var nameAttribute = formNode.Attribute(nameKey);
                string name = (nameAttribute != null) ? nameAttribute.Value : null;
                new ConfigurationDataEntity()
                {
                    ConfigurationId = configId,
                    DataType = Convert.ToInt32(dataType),
                    Data = formNode.ToString(),
                    Name = name
                }.Save();
            }
            return true;
        }


        /// <summary>
        /// Only logs warnings when a part's version or date differs from the forms values; it never
        /// fails the fetch.
        /// </summary>
        private void RecordVersion(string typeString, string formsVersion, DateTime formsApplicableOn, string modelsVersion, DateTime modelsApplicableOn)
        {
            if (modelsVersion != formsVersion)
            {
                ApplicationUsage.Record(new ApplicationUsageEvent(ApplicationUsageEventType.Warning, $"{typeString} version does not match mobile forms version", $"Forms Version: {formsVersion}, {typeString} Version: {modelsVersion}"));
            }
            if (modelsApplicableOn != formsApplicableOn)
            {
                ApplicationUsage.Record(new ApplicationUsageEvent(ApplicationUsageEventType.Warning, $"{typeString} applicable date does not match mobile forms applicable date", $"Forms Applicable Date: {formsApplicableOn}, {typeString} Applicable Date: {modelsApplicableOn}"));
            }
        }

        /// <summary>
        /// Moves the previous configuration's rows of one data type to the new configuration by
        /// rewriting their ConfigurationId.
        /// </summary>
        private void MigratePreviousVersion(ConfigurationDataType dataType, ConfigurationEntity previousConfiguration, ConfigurationEntity configuration)
        {
            var modelType = Convert.ToInt32(dataType);

            foreach (var c in Repository.GetCollection<ConfigurationDataEntity>(new EntityPredicateExpression<ConfigurationDataEntity>(c => c.ConfigurationId == previousConfiguration.Id && c.DataType == modelType)))
            {
                c.ConfigurationId = configuration.Id;
                c.Save();
            }
        }

        private bool UpdateConfigurationData(DateTime? since, bool formConfigurationChanged, out DateTime applicableOn)
        {
            bool configurationSucceeded = false;

            foreach (var provider in ConfigurationDataProviders)
            {
                // The non-short-circuit | makes every provider run even after an earlier one
                // reports success; the result is true if any provider returns true.
                configurationSucceeded = configurationSucceeded | provider.UpdateConfigurationData(LanguageCode, formConfigurationChanged, since);
            }

            // Set to the current UTC time regardless of what the providers did.
            applicableOn = DateTime.UtcNow;
            return configurationSucceeded;
        }


        /// <summary>
        /// Gets the configuration data providers.
        /// </summary>
        /// <returns>IEnumerable&lt;IApplicationConfigurationDataProvider&gt;.</returns>
        private IEnumerable<IApplicationConfigurationDataProvider> GetConfigurationDataProviders()
        {
            // Seven providers, created in this order; the order is the order in which
            // UpdateConfigurationData calls them.
            yield return new AgencyConfigurationDataProvider(null);
            yield return new ChecklistConfigurationDataProvider(null);
            yield return new FaqConfigurationDataProvider();
            yield return new ListItemConfigurationDataProvider(null);
            yield return new LocationConfigurationDataProvider(null);
            yield return new PersonConfigurationDataProvider(null);
            yield return new UnitConfigurationDataProvider(null);
        }

    }
}
