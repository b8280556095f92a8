/*
 * Binds one data entity to a form built from containers. Each container the FormBuilder reports is
 * sorted by the interfaces it implements into value providers, value consumers, multi relationship
 * controllers, attachment controllers and validation triggers. After the build, a configuration
 * context is created over the providers, an already stored entity is data bound, defaults fill
 * empty fields, and configuration is pushed down the container tree. From then on each provider
 * value change is written to the entity's edit data, passed to consumers, saved implicitly and
 * validated. Subclasses supply parent information and entity lookup, and hook into the virtual
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Validation;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Diagnostic;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Controller
{
    /// <summary>
    /// The constraint requires TEntity to have a parameterless constructor. The controller holds
    /// one entity, which only Refetch replaces.
    /// </summary>
    public abstract class BaseEntityController<TEntity> : IEntityController<TEntity>
        where TEntity : IDataEntity, new()
    {
        public TEntity Entity
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional. When it is set and returns a non-null context, CreateConfigurationContext
        /// layers that context with the form context.
        /// </summary>
        public Func<IConfigurationContext> ApplicationContextProvider { get; set; }

        /// <summary>
        /// Stays null until OnContainersBuilt runs after the first build loop, so anything that
        /// uses it earlier sees null.
        /// </summary>
        protected internal IConfigurationContext ConfigurationContext { get; private set; }

        protected internal ICollection<IValueProvider> ValueProviders { get; private set; }

        // Those providers that will initiate a validation be performed for entire form, from asking logic
        protected internal ICollection<ITriggerValidation> ValidationInitiator { get; private set; }

        protected internal ICollection<IMultiRelationshipController> MultiRelationshipControllers { get; private set; }

        protected internal ICollection<IAttachmentController> AttachmentControllers { get; private set; }

        /// <summary>
        /// Receives each built container together with the dependent fields it reports.
        /// ConsumeValueChange later hands it each changed key along with the configuration context.
        /// </summary>
        protected IValueConsumerMapper ValueConsumers { get; private set; }

        protected ContainerValidator Validator { get; private set; }

        /// <summary>
        /// False until BuildContainers finishes. OnValueChange marks the entity dirty only once
        /// this is true, so defaults applied while loading do not dirty it.
        /// </summary>
        protected bool FormLoaded { get; private set; }

        /// <summary>
        /// This flag and the date flag below are set by RegisterValueProvider when any provider is
        /// flagged as the primary title or date, and nothing here resets them.
        /// </summary>
        protected bool HasTitleProvider { get; private set; }

        protected bool HasDateProvider { get; private set; }

        public BaseEntityController(TEntity entity)
        {
            // Comparing with default(TEntity) rejects a null entity. Initialize is a virtual call
            // made from the constructor, so an override runs before the subclass constructor body.
            if (EqualityComparer<TEntity>.Default.Equals(entity, default(TEntity)))
            {
                throw new ArgumentNullException("entity");
            }

            this.Entity = entity;
            Initialize();
        }

        protected virtual void Initialize()
        {
            this.ValueProviders = new List<IValueProvider>();
            this.ValueConsumers = new ValueConsumerMapper();
            this.MultiRelationshipControllers = new List<IMultiRelationshipController>();
            this.AttachmentControllers = new List<IAttachmentController>();
            this.ValidationInitiator = new List<ITriggerValidation>();
            this.Validator = ContainerValidator.Instance;
            this.FormLoaded = false;
        }

        protected IContainerControl BuildContainer(IContainerBuilder containerBuilder, IContainer container)
        {
            // The result is the single built control, which is null only if the builder returned
            // null.
            return BuildContainers(containerBuilder, new IContainer[] { container }).FirstOrDefault();
        }

        protected IEnumerable<IContainerControl> BuildContainers(IContainerBuilder containerBuilder, IEnumerable<IContainer> containers)
        {
            ICollection<IContainerControl> builtContainers = new List<IContainerControl>();

            FormBuilder builder = new FormBuilder(containerBuilder, null);

            foreach (IContainer container in containers)
            {
                // The handler is attached for each container and detached right after it, so
                // containers reported while building are collected by this controller.
                builder.ContainerBuilt += builder_ContainerBuilt;
                builtContainers.Add(builder.BuildContainer(container));
                builder.ContainerBuilt -= builder_ContainerBuilt;
            }

            // Post-build work runs once, after all containers are built, so the configuration
            // context sees every registered provider.
            this.OnContainersBuilt(builtContainers);
            this.FormLoaded = true;

            return builtContainers;
        }

        /// <summary>
        /// One sender may implement several of these interfaces. Each check is therefore
        /// independent, and the same object can be registered in several collections.
        /// </summary>
        private void builder_ContainerBuilt(object sender, EventArgs e)
        {
            // Store off any value containers that we created for later value retrieval
            if (sender is IValueProvider)
            {
                IValueProvider valueContainer = sender as IValueProvider;
                this.RegisterValueProvider(valueContainer);
            }

            if (sender is IContainerControl)
            {
                IContainerControl childControl = sender as IContainerControl;

                // NOTE: ValueConsumers does depend on ValueProviders, but it depends on individual references, not the collection itself.
                // In other words, it'll only have Count == 0 during initialization of the FormControl.
                this.ValueConsumers.Register(childControl,
                    childControl.GetDependentFields());

                this.OnContainerBuilt(childControl);
            }

            // Store off any multi relationship containers that we retrieve for later value retrieval
            if (sender is IMultiRelationshipController)
            {
                IMultiRelationshipController multiRelationshipController = sender as IMultiRelationshipController;
                if (multiRelationshipController != null && this.Entity != null)
                {
                    // A new entity is saved before the controller is registered, so the parent
                    // information read during registration comes from an entity that has already
                    // been stored.
                    if (this.Entity.IsNew())
                    {
                        this.Entity.Save();
                    }
                    this.RegisterMultiRelationshipController(multiRelationshipController);
                }
            }

            if (sender is IAttachmentController)
            {
                IAttachmentController attachmentController = sender as IAttachmentController;
                if (attachmentController != null && this.Entity != null)
                {
                    // Same save-first rule as for multi relationship controllers.
                    if (this.Entity.IsNew())
                    {
                        this.Entity.Save();
                    }
                    this.RegisterAttachmentController(attachmentController);
                }
            }

            // Store off any validation triggers that we created
            if (sender is ITriggerValidation)
            {
                ITriggerValidation validationTrigger = sender as ITriggerValidation;
                this.RegisterValidationInitializer(validationTrigger);
            }
        }

        protected virtual void OnContainerBuilt(IContainerControl builtContainer)
        {
            // No-Op
        }
        
        private void OnContainersBuilt(IEnumerable<IContainerControl> builtContainers)
        {
            // NOTE: ValueProviders MUST NOT be null... if it ends up being null, then we'll need to reexamine the flow of form execution
            // NOTE: ApplicationContext MAY be null. We'll need to have dialogs / diagnosis if this is the case within the forms.
            this.ConfigurationContext = this.CreateConfigurationContext(this.ValueProviders);
            // Runs after the context exists, so multi relationship controllers registered during
            // the build receive it.
            OnConfigurationContextBuilt();

            if (!this.Entity.IsNew())
            {
                // we've already happened in the resuming case
                // if we are evaluating for the first time, then
                // we need to just delegate to regular data bind.
                this.DataBind();
            }

            // Defaults values must be applied after resume in order to respect disabling of logic. It must also be applied before configurations
            // in case a configuration fare require a default value to be present for proper evaluation.
            this.ApplyDefaults();
            // Configuration is applied to each top-level container and then recursively to its
            // children.
            foreach (IContainerControl container in builtContainers)
            {
                this.ApplyConfiguration(container);
            }

        }

        protected virtual IConfigurationContext CreateConfigurationContext(IEnumerable<IValueProvider> providers)
        {
            // With no ApplicationContextProvider, or one that returns null, only the
            // FormConfigurationContext over the providers is returned.
            IConfigurationContext applicationContext = null;
            if (this.ApplicationContextProvider != null)
            {
                applicationContext = this.ApplicationContextProvider();
            }

            IConfigurationContext formContext = new FormConfigurationContext(providers);

            if (applicationContext != null)
            {
                // Wrap the 2 (knowing that "None" case is taken care of)
                IConfigurationContext compositeContext = new CompositeConfigurationContext(applicationContext, formContext);

                return compositeContext;
            }

            // No Application context set, just hand back the Form context
            return formContext;
        }

        public virtual void DataBind()
        {
            // The merged data is read once. Providers with a null ValueKey are skipped, and a key
            // missing from the data binds null.
            IDictionary<string, object> data = this.Entity.MergeData();

            foreach (IValueProvider provider in this.ValueProviders)
            {
                string providerKey = provider.ValueKey;
                if (providerKey == null)
                {
                    continue;
                }

                provider.SetValue(this.GetSelectedValue(data, providerKey));
                this.OnDataBoundValueProvider(provider);
            }

            // Child controllers are bound after all providers, in the order they were registered.
            foreach (IMultiRelationshipController multiRelationshipController in this.MultiRelationshipControllers)
            {
                multiRelationshipController.DataBind();
            }

            foreach (IAttachmentController attachmentController in this.AttachmentControllers)
            {
                attachmentController.DataBind();
            }
        }

        protected virtual void OnDataBoundValueProvider(IValueProvider provider)
        {
            // no-op
        }

        private void ApplyDefaults()
        {
            // A default is applied only when the provider has a key, the merged data holds nothing
            // (or null) for it, and DataBindDefaultInternal returns true. OnValueChange then
            // stores and saves it. For example, a field whose key is absent from the data and
            // which has a DefaultValue gets the evaluated value written into EditData, and because
            // FormLoaded is still false the entity is not marked dirty.
            IDictionary<string, object> mergedData = this.Entity.MergeData();

            foreach (IValueProvider provider in this.ValueProviders)
            {
                IValueProvider localProvider = provider;
                // Each provider is defaulted inside its own timed action named after its
                // container. localProvider is a per-iteration copy of the loop variable that the
                // closure captures.
                DiagnosticTimer.PerformAction("Defaulting " + localProvider.ContainerName, () =>
                {
                    string providerKey = localProvider.ValueKey;
                    if (providerKey != null && this.GetSelectedValue(mergedData, providerKey) == null && this.DataBindDefaultInternal(localProvider))
                    {
                        OnValueChange(localProvider);
                    }
                });
            }
        }

        private void ApplyConfiguration(IContainerControl builtContainer)
        {
            // no form control was found... Ill formed
            if (builtContainer != null)
            {
                // Apply configuration to all containers and the entire composition
                builtContainer.ApplyConfiguration(this.ConfigurationContext);

                // Children are visited depth first after their parent, so a parent's configuration
                // is applied before any descendant's.
                if (builtContainer.ChildContainerControls != null)
                {
                    foreach (IContainerControl childContainer in builtContainer.ChildContainerControls)
                    {
                        this.ApplyConfiguration(childContainer);
                    }
                }
            }
        }

        public bool Validate(bool isExplicit, bool isSilent=false)
        {
            // Highlighting is turned off for silent runs. isExplicit is passed on as the reset
            // flag, so an explicit validation first reinitializes the validator.
            Validator.SetNeedsHighlighting(!isSilent);
            bool validationSuccess = this.ValidateInternal(isExplicit, isSilent);

            OnValidationComplete(validationSuccess, isSilent);
            return validationSuccess;
        }

        protected virtual bool ValidateInternal(bool needReset = false, bool isSilent = false)
        {
            // Every provider and controller is validated even after a failure, so each one gets
            // its own result. Hidden multi relationship controllers are skipped, while attachment
            // controllers are always checked.
            bool validationSuccess = true;

            if (needReset)
            {
                Validator.Initialize();
            }

            // Validate main form controls
            foreach (IValueProvider provider in this.ValueProviders)
            {
                if (!this.Validator.Validate(provider))
                {
                    validationSuccess = false;
                }
            }

            // Validate multi relationship forms
            foreach (IMultiRelationshipController multiRelationshipController in this.MultiRelationshipControllers)
            {
                if (multiRelationshipController.Visible && !multiRelationshipController.Validate(isSilent))
                {
                    validationSuccess = false;
                }
            }

            // Validate Attachment controller
            foreach (IAttachmentController attachmentController in this.AttachmentControllers)
            {
                if (!attachmentController.Validate())
                {
                    validationSuccess = false;
                }
            }

            return validationSuccess;
        }

        protected virtual void OnValidationComplete(bool validationSuccess, bool isSilent)
        {
            // No-Op
        }

        protected virtual void OnConfigurationContextBuilt()
        {
            foreach (IMultiRelationshipController multiRelationshipController in this.MultiRelationshipControllers)
            {
                multiRelationshipController.ConfigurationContext = this.ConfigurationContext;
            }
        }

        public bool Save(bool explicitSave = true)
        {
            // Returns false if the entity save fails, or as soon as any child controller fails,
            // and children after the failing one are not saved. OnExplicitSaveComplete runs only
            // when every save succeeded.
            bool success = false;

            // Used to hook up any global pre-save behavior we could need
            if (explicitSave)
            {
                // The pre-save hook runs before the entity save, even if that save later fails.
                OnPreExplicitSave();
            }
            else
            {
                OnPreSave();
            }

            if (this.Entity.Save())
            {
                success = true;
                foreach (IMultiRelationshipController multiRelationshipController in this.MultiRelationshipControllers)
                {
                    if (!multiRelationshipController.Save(explicitSave))
                    {
                        return false;
                    }
                }

                foreach (IAttachmentController attachmentController in this.AttachmentControllers)
                {
                    if (!attachmentController.Save(explicitSave))
                    {
                        return false;
                    }
                }

                if (explicitSave)
                {
                    OnExplicitSaveComplete();
                }
            }

            return success;
        }

        public virtual bool Delete()
        {
            // Returns true when there is no entity to delete.
            return this.Entity != null ? this.Entity.Delete() : true;
        }

        protected virtual void OnPreExplicitSave()
        {
            // Remove the dirty flag
            this.Entity.Dirty = false;
            // Edit data is folded into the base data through MergeData and then cleared, so after
            // an explicit save the entity holds no pending edits.
            this.Entity.Data = this.Entity.MergeData(DataTarget.Data | DataTarget.EditData);
            this.Entity.EditData = new Dictionary<string, object>();
        }

        protected virtual void OnPreSave()
        {
            // no-op
        }

        protected virtual void OnExplicitSaveComplete()
        {
            // no-op
        }

        protected void OnValueChange(IValueProvider provider)
        {
            // Returns early when Initialize has not created the consumer mapper.
            if (this.ValueConsumers == null)
                return;

            // Each change is stored, passed to consumers, saved as an implicit save and then
            // completed, in that order. Consumers and the save run even when the value did not
            // change.
            bool changed = this.SetSelectedValue(provider);
            if (this.FormLoaded && changed)
            {
                this.Entity.Dirty = true;
            }

            this.ConsumeValueChange(provider.ValueKey);
            // Save(false) calls OnPreSave rather than OnPreExplicitSave, so edit data stays
            // pending and the dirty flag is kept.
            this.Save(false);
            this.OnValueChangeComplete(provider, changed);

        }

        public void ConsumeValueChange(string key)
        {
            // This form's consumers are notified first, then each multi relationship controller is
            // given the same key.
            this.ValueConsumers.Consume(key, this.ConfigurationContext);
            foreach (IMultiRelationshipController multiRelationshipController in this.MultiRelationshipControllers)
            {
                multiRelationshipController.ConsumeValueChange(key);
            }

            this.OnValueChangeConsumed();
        }

        public virtual void RefetchEntity()
        {
            this.Refetch();
        }

        protected virtual void OnValueChangeConsumed()
        {
            // no-op
        }

        protected virtual void OnValueChangeComplete(IValueProvider provider, bool changed)
        {
            // By default only the changed provider is validated, not the whole form.
            this.Validator.Validate(provider);
        }

        protected virtual bool DataBindDefaultInternal(IValueProvider provider)
        {
            // Returns true when a default was applied or when the field has no settings, and false
            // when the config is not a form field or has settings without a DefaultValue. Because
            // a field with null settings returns true, OnValueChange still runs for it with the
            // provider's current value. The default is evaluated against ConfigurationContext.
            if (provider.ContainerConfig is IFormField)
            {
                IFormField fieldConfig = (IFormField)provider.ContainerConfig;

                if (fieldConfig.Settings == null)
                {
                    return true;
                }

                if (fieldConfig.Settings.DefaultValue != null)
                {
                    provider.SetValue(fieldConfig.Settings.DefaultValue.Evaluate<object>(this.ConfigurationContext));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stores the value of the given control in the entity's edit data
        /// </summary>
        /// <param name="provider">Value provider of type T which is a wrapped control</param>
        protected virtual bool SetSelectedValue(IValueProvider provider)
        {
            bool changed = false;

            if (provider != null && this.Entity != null)
            {
                string providerKey = provider.ValueKey;
                object selectedValue = provider.GetValue<object>();

                // Only register changed values
                if (this.Entity.EditData != null && this.Entity.HasValueChanged(providerKey, selectedValue))
                {
                    this.Entity.EditData[providerKey] = selectedValue;
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Returns the selected given the key and a pre-loaded set of data.
        /// </summary>
        /// <param name="data">Pre-loaded data dictionary</param>
        /// <param name="key">Given key</param>
        /// <returns>Value observed in the data dictionary... null could imply not found</returns>
        protected virtual object GetSelectedValue(IDictionary<string, object> data, string key)
        {
            // A missing key and a stored null both give null, so ApplyDefaults treats both as
            // empty.
            if (data != null && data.ContainsKey(key))
            {
                return data[key];
            }

            return null;
        }

        /// <summary>
        /// Register the given control that produces values
        /// </summary>
        /// <param name="provider"></param>
        protected void RegisterValueProvider(IValueProvider provider)
        {
            if (provider != null)
            {
                this.ValueProviders.Add(provider);
                // The subscription routes each later change of this provider through
                // OnValueChange.
                provider.ValueChanged += provider_ValueChanged;

                if (provider.IsPrimaryDate)
                {
                    this.HasDateProvider = true;
                }
                if (provider.IsPrimaryTitle)
                {
                    this.HasTitleProvider = true;
                }
            }
        }

        protected void RegisterValidationInitializer(ITriggerValidation container)
        {
            if (container != null)
            {
                this.ValidationInitiator.Add(container);
                // Each trigger runs an explicit, non-silent validation of the whole form, which
                // reinitializes the validator first.
                container.ValidationTriggered += (triggerSender, triggerArgs) =>
                {
                    // Always washes out previous validation whenever the given item is changed
                    this.Validate(true, false);
                };
            }
        }

        protected void RegisterMultiRelationshipController(IMultiRelationshipController multiRelationshipController)
        {
            if (multiRelationshipController != null)
            {
                string parentType;
                int parentId;
                string rootParentType;
                int rootParentId;

                // Parent details come from the subclass and are copied onto the child controller
                // before it is added to the list. Attachment registration below follows the same
                // steps.
                this.GetParentInformationForRelationship(out parentType, out parentId, out rootParentType,
                    out rootParentId);

                multiRelationshipController.ParentType = parentType;
                multiRelationshipController.ParentId = parentId;
                multiRelationshipController.RootParentType = rootParentType;
                multiRelationshipController.RootParentId = rootParentId;

                this.MultiRelationshipControllers.Add(multiRelationshipController);
            }
        }

        protected void RegisterAttachmentController(IAttachmentController attachmentController)
        {
            if (attachmentController != null)
            {
                string parentType;
                int parentId;
                string rootParentType;
                int rootParentId;

                this.GetParentInformationForRelationship(out parentType, out parentId, out rootParentType,
                    out rootParentId);

                attachmentController.ParentType = parentType;
                attachmentController.ParentId = parentId;
                attachmentController.RootParentType = rootParentType;
                attachmentController.RootParentId = rootParentId;

                this.AttachmentControllers.Add(attachmentController);
            }
        }

        protected abstract void GetParentInformationForRelationship(out string parentType, out int parentId, out string rootParentType, out int rootParentId);

        protected void Refetch()
        {
            // Replaces Entity with the instance the subclass loads by the current entity's primary
            // key.
            this.Entity = this.GetEntityByPrimaryKey(this.Entity);
        }

        protected abstract TEntity GetEntityByPrimaryKey(TEntity entity);

        private void provider_ValueChanged(object sender, EventArgs e)
        {
            // Senders that are not value providers are ignored.
            IValueProvider provider = sender as IValueProvider;
            if (provider != null)
            {
                this.OnValueChange(provider);
            }
        }

    }
}
