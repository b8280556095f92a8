/*
 * Gives relationship form containers optional minimum and maximum item counts. ApplyConfiguration
 * runs the base configuration, evaluates any bounds from IFormRelationship settings against the
 * configuration context, and then calls the OnConfigurationApplied hook for subclasses.
 */
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship
{
    public class BaseRelationshipControl : BaseContainerControl
    {
        /// <summary>
        /// Null means no bound was configured.
        /// </summary>
        protected virtual int? MinimumItems { get; private set; }
        protected virtual int? MaximumItems { get; private set; }

        public BaseRelationshipControl(Android.Content.Context context, IContainer config) : base(context, config) { }

        public override void ApplyConfiguration(IConfigurationContext configContext)
        {
            base.ApplyConfiguration(configContext);

            // Configurations that are not IFormRelationship skip both the bound evaluation and the
            // hook.
            if (ContainerConfig is IFormRelationship)
            {
                var configurationContainer = ContainerConfig as IFormRelationship;
                if (configurationContainer.Settings != null)
                {
                    this.EvaluateContainerSettings(configurationContainer.Settings, configContext);
                }

                // The hook runs even when Settings is null, and always after the bounds have been
                // evaluated.
                this.OnConfigurationApplied(configurationContainer, configContext);
            }
        }

        /// <summary>
        /// Each bound is evaluated only when present, so a missing bound keeps whatever value the
        /// property already held.
        /// </summary>
        protected virtual void EvaluateContainerSettings(IFormRelationshipSettings settings, IConfigurationContext configContext)
        {
            if (settings.Minimum != null)
            {
                MinimumItems = settings.Minimum.Evaluate(configContext);
            }

            if (settings.Maximum != null)
            {
                MaximumItems = settings.Maximum.Evaluate(configContext);
            }
        }

        protected virtual void OnConfigurationApplied(IFormRelationship config, IConfigurationContext configContext) { }
    }
}
