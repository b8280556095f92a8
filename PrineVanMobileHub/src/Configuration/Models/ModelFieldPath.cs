/*
 * An immutable reference to a field by model name and field name, resolved later through
 * ModelUtilities.GetModelFieldByPath. The constructor throws for a null or empty name, so every
 * instance has both parts set.
 */
using System;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public class ModelFieldPath : IModelPath<IModelField>
    {
        public string ModelName { get; private set; }

        public string FieldName { get; private set; }

        public ModelFieldPath(string model, string field)
        {
            if (string.IsNullOrEmpty(model))
                throw new ArgumentException("Name of the target model is required", "model");

            if (string.IsNullOrEmpty(field))
                throw new ArgumentException("Name of the target model field is required", "field");

            this.ModelName = model;
            this.FieldName = field;
        }
    }
}
