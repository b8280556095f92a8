using System;
using System.Linq;
using System.Collections.Generic;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Hub.Orm.Entities.Configuration;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Core.Configuration.Providers;
using PrineVan.Mobile.Hub.Configuration.Forms.Providers;
using PrineVan.Mobile.Hub.Configuration.Models.Providers;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Models;
using PrineVan.Platform.Configuration.Workflows;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Hub.Configuration
{
    /// <summary>
    /// Forms, models and workflows are each loaded once from the repository for this
    /// configuration's Id and then cached until Invalidate clears them.
    /// </summary>
    public class ApplicationConfiguration : IApplicationConfiguration
    {
        /// <summary>
        /// The forms.
        /// </summary>
        protected ICollection<IForm> forms;

        /// <summary>
        /// The models.
        /// </summary>
        protected ICollection<IModel> models;

        /// <summary>
        /// The workflows.
        /// </summary>
        protected ICollection<IWorkflowEntity> workflows;

        /// <summary>
        /// Occurs when invalidated.
        /// </summary>
        public event EventHandler Invalidated;

        /// <summary>
        /// Gets the period this configuration became effective.
        /// </summary>
        public DateTime ApplicableOn
        {
            // When there is no configuration this returns DateTime.MinValue, the smallest
            // DateTime, so it compares earlier than any real effective date.
            get
            {
                if (Configuration == null)
                {
                    return DateTime.MinValue;
                }

                return Configuration.ApplicableOn;
            }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public ConfigurationEntity Configuration { get; private set; }

        /// <summary>
        /// Gets the forms.
        /// </summary>
        /// <value>
        /// The forms.
        /// </value>
        public IEnumerable<IForm> Forms { get { return this.GetForms(); } }

        /// <summary>
        /// Gets the models.
        /// </summary>
        /// <value>
        /// The models.
        /// </value>
        public IEnumerable<IModel> Models { get { return this.GetModels(); } }

        /// <summary>
        /// Gets the workflows.
        /// </summary>
        /// <value>
        /// The workflows.
        /// </value>
        public IEnumerable<IWorkflowEntity> Workflows { get { return this.GetWorkflows(); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationConfiguration"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public ApplicationConfiguration(ConfigurationEntity configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Validate this configuration.
        /// </summary>
        /// <returns>True if it validates, false otherwise.</returns>
        public virtual bool Validate()
        {
            // Reading Forms and Models here triggers their lazy load, so validating can hit the
            // repository and parse XML. Any() fails when the records exist but none parsed.
            return 
                 Configuration != null &&
                 Forms != null &&
                 Forms.Any() && // at least one form
                 Models != null &&
                 Models.Any(); // at least one model
        }

        /// <summary>
        /// Invalidate this configuration.
        /// </summary>
        public void Invalidate()
        {
            // The caches are cleared before handlers run, so a handler that reads Forms or Models
            // rebuilds them from the repository rather than getting the old lists.
            OnInvalidated();

            if (Invalidated != null)
            {
                Invalidated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the invalidated event.
        /// </summary>
        protected virtual void OnInvalidated()
        {
            this.forms = null;
            this.models = null;
        }
        /// <summary>
        /// Gets the forms.
        /// </summary>
        /// <returns>
        /// The forms.
        /// </returns>
        protected virtual IEnumerable<IForm> GetForms()
        {
            if (this.forms == null)
            {
                try
                {
                    // The list is assigned before loading, so if parsing throws, the forms added
                    // so far stay cached and the load is not retried until Invalidate clears the
                    // field.
                    this.forms = new List<IForm>();

                    // at first let's build the sections

                    var sectionProvider = new XmlConfigurationContainerProvider();

                    // The DataType column holds the enum's integer value. Converting here lets the
                    // predicate compare against a captured int.
                    var formType = Convert.ToInt32(ConfigurationDataType.Form);

                    var configurationForms =  Repository.GetCollection<ConfigurationDataEntity>(
                        new EntityPredicateExpression<ConfigurationDataEntity>(c => c.ConfigurationId == this.Configuration.Id && c.DataType == formType));

                    if (configurationForms != null)
                    {
                        foreach (var configurationForm in configurationForms)
                            this.forms.Add(sectionProvider.GetMobileForm(configurationForm.Data));
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so callers get a partial or empty list
                    // instead of an exception.
                    ApplicationUsage.RecordError(ex, "Configuration forms", "Error parsing configuration XML.");
                }
                
            }

            return this.forms;
        }

        /// <summary>
        /// Gets the models.
        /// </summary>
        /// <returns>
        /// The models.
        /// </returns>
        protected virtual IEnumerable<IModel> GetModels()
        {
            if (this.models == null)
            {
                try
                {
                    // As with forms, a parse failure leaves whatever models were added so far in
                    // the cache.
                    this.models = new List<IModel>();

                    // at first let's build the models

                    var modelProvider = new XmlConfigurationModelProvider();

                    var modelType = Convert.ToInt32(ConfigurationDataType.Model);
                    var configurationModelsRead = Repository.GetCollection<ConfigurationDataEntity>(new EntityPredicateExpression<ConfigurationDataEntity>(c => c.ConfigurationId == this.Configuration.Id && c.DataType == modelType));

                    if (configurationModelsRead != null)
                    {
                        foreach (var configurationModelsRead1 in configurationModelsRead)
                        {
                            this.models.Add(modelProvider.GetModel(configurationModelsRead1.Data));
                        }
                    }
                }
                catch (Exception ex)
                {
                    ApplicationUsage.RecordError(ex, "Configuration Models", "Error parsing configuration XML.");
                }
                
            }

            return this.models;
        }

        /// <summary>
        /// Gets the workflows.
        /// </summary>
        /// <returns>
        /// The workflows.
        /// </returns>
        protected virtual IEnumerable<IWorkflowEntity> GetWorkflows()
        {
            if (this.workflows == null)
            {
                try
                {
                    // As with forms, a parse failure leaves whatever workflows were added so far
                    // in the cache.
                    this.workflows = new List<IWorkflowEntity>();
                    var workflowProvider = new XmlConfigurationWorkflowProvider();

                    var workflowType = Convert.ToInt32(ConfigurationDataType.Workflow);
                    var configurationWorkflows = Repository.GetCollection<ConfigurationDataEntity>(new EntityPredicateExpression<ConfigurationDataEntity>(c => c.ConfigurationId == this.Configuration.Id && c.DataType == workflowType));

                    if (configurationWorkflows != null)
                    {
                        foreach (var configurationWorkflow in configurationWorkflows)
                            this.workflows.Add(workflowProvider.GetWorkflow(configurationWorkflow.Data));
                    }
                }
                catch (Exception ex)
                {
                    ApplicationUsage.RecordError(ex, "Configuration Workflows", "Error parsing configuration XML.");
                }
                
            }

            return this.workflows;
        }
    }
}
