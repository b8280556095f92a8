/*
 * A settable description of a link from one model to another, naming its target only by model
 * name.
 */
using System;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public class ModelRelationship : IModelRelationship
    {
        public string Name { get; set; }

        public int? Minimum { get; set; }

        public int? Maximum { get; set; }

        /// <summary>
        /// The target is looked up on every read rather than cached. It therefore reflects whatever
        /// models the current provider holds, and it throws InvalidOperationException when the name
        /// is unset or unknown.
        /// </summary>
        public IModel Model
        {
            get { return this.GetModel(); }
        }

        public ModelRelationshipStorageType StorageType { get; set; }

        public string ColumnName { get; set; }

        public string AttributeName { get; set; }

        public string AttributeType { get; set; }

        public string ModelName { get; set; }

        /// <summary>
        /// Being virtual, this lets a subclass supply the target model without going through the
        /// global provider.
        /// </summary>
        protected virtual IModel GetModel()
        {
            var model = ModelUtilities.GetModelByName(this.ModelName);

            if (model == null)
                throw new InvalidOperationException("Unable to determine model from name " + this.ModelName);

            return model;
        }
    }
}
