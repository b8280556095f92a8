namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.Content;
    using Android.Support.V4.Content;
    using Android.Widget;
    using static Application.AndroidApplication;
    using Mobile.Core.DataConversion;
    using Mobile.Core.Setting;
    using Mobile.Core.Storage.Orm;
    using Mobile.Core.Storage.Orm.Entity;
    using Mobile.Core.UI.Container.Setting;
    using Mobile.Hub.Configuration.Forms;
    using Mobile.Hub.Orm.Entities;
    using Platform.Configuration;
    using Platform.Configuration.Forms;
    
    /// <summary>
    /// Tree lookup over locations, keyed by integer LocationId. By default it preselects the
    /// location the user last picked, and it can optionally fall back to the primary location when
    /// nothing else was selected.
    /// </summary>
    public class LocationTreeLookupControl : TreeLookupControl<LocationEntity>
    {
        /// <summary>
        /// Override of the name to set on the adapter holder for fetching the adapter.
        /// </summary>
        public override string AdapterKey { get { return "LocationAdapter"; } }

        /// <summary>
        /// Setting key to search as which previous location the user had selected.
        /// </summary>
        public string PreviousLocationIdSettingKey { get { return "LastUsedLocationId"; } }

        /// <summary>
        /// If set to true, searches the settings provider for the previously used location and defaults to it if found.
        /// </summary>
        protected bool DefaultLocationToLastUsed { get; private set; }

        /// <summary>
        /// Used to default the control to the user's primary location. Note that this requires that the user has
        /// selected a primary location.
        /// </summary>
        protected bool DefaultLocationToPrimary { get; private set; }

        /// <summary>
        /// Provides access to the original lookup configuration's default locations.
        /// </summary>
        protected IEnumerable<LocationEntity> OriginalDefaultLocations { get; private set; }

        /// <inheritdoc />
        public LocationTreeLookupControl(Context context, IContainer config)
            : base(context, config)
        {
            // Defaults used until configuration overrides them: last-used preselection is on and
            // primary-location fallback is off.
            DefaultLocationToLastUsed = true;
            DefaultLocationToPrimary = false;
        }

        /// <inheritdoc />
        protected override void OnConfigurationApplied(IFormRelationship config, IConfigurationContext configContext)
        {
            // Fetch configuration values; the base call below applies the defaults, which read them.
            if (ContainerConfig is IFormRelationship)
            {
                var relationship = ContainerConfig as IFormRelationship;
                IFormRelationshipSettings relationshipSettings = relationship.Settings;

                // A setting that is absent or null leaves the constructor default in place instead
                // of clearing it.
                bool? defaultLastUsedValue;
                if (relationshipSettings != null
                    && relationshipSettings.TryGetBooleanSettings("DefaultLastUsedLocation", configContext, out defaultLastUsedValue)
                    && defaultLastUsedValue != null)
                {
                    DefaultLocationToLastUsed = defaultLastUsedValue.Value;
                }

                bool? defaultPrimaryValue;
                // Unlike the check above, this line assumes Settings is not null, so a
                // relationship with no settings would throw here.
                if (relationshipSettings.TryGetBooleanSettings("DefaultPrimaryLocationLocation", configContext, out defaultPrimaryValue)
                    && defaultPrimaryValue != null)
                {
                    DefaultLocationToPrimary = defaultPrimaryValue.Value;
                }

                // OriginalDefaultLocations stays null when there is no lookup config, and
                // GetSingleRootTreeId treats that as no default root.
                if (relationship.Settings?.Lookup != null)
                {
                    // If the lookup settings does not ignore lookup filters when applying the defaults,
                    // ignore lookup filters when applying the default data ourselves.
                    OriginalDefaultLocations = relationship.Settings.Lookup.GetLookupDefaultData<LocationEntity>(
                        configContext, !DefaultFiltersIgnoresLookupFilters);
                }
            }

            base.OnConfigurationApplied(config, configContext);
            
            // Apply the configuration context to the adapter, if possible.
            if (LookupAdapter != null)
            {
                // The adapter is built in the base call above, so it only exists once that
                // call has run.
                LookupAdapter.UpdateConfigurationContext(configContext);
            }
        }

        /// <inheritdoc />
        protected override void AddExtraIntentValues(Intent intent)
        {
            // The base call first adds the common extras, such as item limits, root id and
            // selected ids.
            base.AddExtraIntentValues(intent);
            
            if (ContainerConfig is IFormRelationship)
            {
                var relationship = ContainerConfig as IFormRelationship;
                string minimumLevelKey;

                if (relationship.Settings != null && relationship.Settings.TryGetTextSetting("MinimumLevel", 
                    ConfigurationContext, out minimumLevelKey))
                {
                    // A prefixed key keeps only the text after its last dash, so
                    // "REPORTING-LOCATION-3" becomes "3". A key that is not numeric afterwards
                    // adds no extra.
                    if (minimumLevelKey.StartsWith("REPORTING-LOCATION-"))
                    {
                        minimumLevelKey = minimumLevelKey.Substring(minimumLevelKey.LastIndexOf('-') + 1);
                    }

                    int levelValue;
                    if (int.TryParse(minimumLevelKey, out levelValue))
                    {
                        intent.PutExtra("MinimumSelectionLevel", levelValue);
                    }
                }
            }
        }

        /// <inheritdoc />
        protected override TVariableType GetValue<TVariableType>()
        {
            // Maps the selected locations to their ids. When nothing is selected, the default of
            // TVariableType is returned.
            if (SelectedItems != null && SelectedItems.Any())
            {
                return DataConversionUtilities.FromIntegerCollection<TVariableType>(SelectedItems.Select(i => i.LocationId));
            }

            // If we made it here, just return default value.
            return default(TVariableType);
        }

        /// <inheritdoc />
        protected override void SetValue<TVariableType>(TVariableType value)
        {
            var ids = value.ToIntegerCollection().ToList();
            SelectedItems = Repository.GetCollection<LocationEntity>(new EntityPredicateExpression<LocationEntity>(i => ids.Contains(i.LocationId)));
        }

        /// <inheritdoc />
        protected override void OnSelectedItemsSetByUser()
        {
            // The base call raises OnValueChanged before the last-used id is stored.
            base.OnSelectedItemsSetByUser();

            // Post the last used location.
            if (SelectedItems != null && SelectedItems.Count() == 1
                && VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
            {
                LocationEntity selectedLocation = SelectedItems.ElementAt(0);
                if (selectedLocation != null)
                {
                    VelocityApplication.Context.Settings.SetIntegerValue(PreviousLocationIdSettingKey, selectedLocation.LocationId);
                }
            }
        }

        /// <inheritdoc />
        protected override bool ApplyDefaultValues(IConfigurationContext configContext)
        {
            // A configured default from the base call takes priority. Last-used and primary
            // defaults are applied only when no such default was applied.
            bool hasCustomDefaultBeenApplied = base.ApplyDefaultValues(configContext);

            // Do nothing if we have a custom default applied, or we don't need to apply any defaults.
            if (!hasCustomDefaultBeenApplied && DefaultLocationToLastUsed
                && VelocityApplication.Context != null && VelocityApplication.Context.Settings != null)
            {
                int? previousLocationId = VelocityApplication.Context.Settings.GetIntegerValue(PreviousLocationIdSettingKey);
                if (previousLocationId != null)
                {
                    // The stored id may point to a location that was deleted or deactivated since,
                    // so it is looked up again and checked before use.
                    LocationEntity previousLocation = Repository.GetSingle<LocationEntity, int>(previousLocationId.Value);
                    // Need to make sure the location is active and unarchived.
                    if (previousLocation != null && previousLocation.Active && !previousLocation.Archived)
                    {
                        var locations = new List<LocationEntity> { previousLocation };
                        SelectedItems = locations;
                    }
                }

                // The primary fallback only runs when last-used defaulting is enabled, because it
                // sits inside that branch.
                if (DefaultLocationToPrimary && SelectedItems.Count() == 0)
                {
                    DefaultToPrimaryLocation(VelocityApplication.Context.Settings);
                }
                
                // Manually raise the OnValueChanged if anything was selected.
                if (SelectedItems.Count() > 0 && OnValueChanged != null)
                {
                    // Setting SelectedItems directly does not raise OnValueChanged, so it is
                    // raised here by hand.
                    OnValueChanged(this, EventArgs.Empty);
                }
            }
            
            // Returns only whether the base default applied, not whether a last-used or primary
            // default was set here.
            return hasCustomDefaultBeenApplied;
        }

        /// <inheritdoc />
        protected override IEnumerable<string> GetSelectedNodesAsExtra()
        {
            return SelectedItems.Select(location => location.LocationId.ToString());
        }

        /// <inheritdoc />
        protected override IEnumerable<LocationEntity> GetSelectedNodesFromExtra(IEnumerable<string> selectedIds)
        {
            // A missing extra (null) selects nothing.
            var ids = (selectedIds ?? Enumerable.Empty<string>()).Select(int.Parse).ToList();
            return Repository.GetCollection<LocationEntity>(new EntityPredicateExpression<LocationEntity>(i => ids.Contains(i.LocationId)));
        }

        /// <inheritdoc />
        protected override string GetNodeDisplayName(LocationEntity node)
        {
            return node.Location;
        }

        /// <inheritdoc />
        protected override IEnumerable<string> BuildInitialNavigationNodeIdStack(LocationEntity node, string rootId)
        {
            // Builds ancestor ids from the top down. For example, a node whose parent chain is 5,
            // then 2, then 1 (the root) gives ["1", "2", "5"] when the root is 1.
            var nodeIdStack = new List<string>();
            int rootIdInt;
            // A root id that is null or not numeric becomes -1, which never matches a real id and
            // adds no root entry.
            if (!Int32.TryParse(rootId, out rootIdInt))
            {
                // If the rootId passed in is not an int, just translate it to negative one.
                rootIdInt = -1;
            }

            // Start building the stack with the node's parent id.
            int? currentParentId = node.ParentId;
            // Build the stack until we reach the end of the list, or until we found the root id.
            while (currentParentId != null && node.LocationId != rootIdInt && currentParentId != rootIdInt)
            {
                // Look up the entity for the location with the current parent id.
                var nodeWithParentId = Repository.GetSingle<LocationEntity, int>(currentParentId.Value);
                if (nodeWithParentId != null)
                {
                    nodeIdStack.Insert(0, nodeWithParentId.LocationId.ToString());
                    // In the next iteration of the loop, we will fetch the parent of the node that was
                    // updated in this loop.
                    currentParentId = nodeWithParentId.ParentId;
                }
                else
                {
                    // The parent could not be found, so the stack cannot be built any further.
                    break;
                }
            }

            // When the walk stops with the root as the current parent, the root is not yet in the
            // stack, so it is prepended here.
            if (rootIdInt >= 0 && !nodeIdStack.Contains(rootId))
            {
                // The parent loop does not add the root id if it is the actual parent of the above loop.
                nodeIdStack.Insert(0, rootId);
            }

            return nodeIdStack;
        }

        /// <inheritdoc />
        protected override string GetSingleRootTreeId(bool treatDefaultAsRoot)
        {
            // A single configured default location can act as the tree root when
            // treatDefaultAsRoot is set.
            if (treatDefaultAsRoot && OriginalDefaultLocations != null && OriginalDefaultLocations.Count() == 1)
            {
                int id = OriginalDefaultLocations.ElementAt(0).LocationId;
                return id.ToString();
            }

            // Selection for locations: needs to be the only unarchived location with a null parent id.
            ICollection<LocationEntity> possibleRoots = Repository.GetCollection<LocationEntity>(
                new EntityPredicateExpression<LocationEntity>(location => location.ParentId == null),
                new EntityPredicateExpression<LocationEntity>(location => location.Archived == false)
            );
            // Zero roots or several roots both return null, so the tree activity gets no single
            // root.
            if (possibleRoots != null && possibleRoots.Count == 1)
            {
                int id = possibleRoots.ElementAt(0).LocationId;
                return id.ToString();
            }

            // Return null, meaning there is no good single root tree id.
            return null;
        }

        /// <summary>
        /// If given a settings provider with a primary burden location defined, this code sets
        /// the selected items to the burden location.
        /// </summary>
        /// <param name="settings">The settings provider instance to attempt to search through.</param>
        private void DefaultToPrimaryLocation(ISettingProvider settings)
        {
            int primaryLocationId;
            if (settings != null)
            {
                // The fallback is skipped when no primary location is stored or it no longer
                // exists. Unlike the last-used path, active and archived flags are not checked.
                if (settings.TryGetIntegerValue("PrimaryLocation", out primaryLocationId))
                {                    
                    LocationEntity primaryLocation = Repository.GetSingle<LocationEntity, int>(primaryLocationId);
                    if (primaryLocation != null)
                    {
                        SelectedItems = new LocationEntity[]
                        {
                            primaryLocation
                        };
                    }
                }
            }
        }
    }
}
