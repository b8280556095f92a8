/*
 * An immutable reference to a whole model by name; a null or empty name throws.
 * ModelPathExtensions builds field and relationship paths from it.
 */
using System;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public class ModelPath : IModelPath<IModel>
    {
        public string ModelName { get; private set; }

        public ModelPath(string model)
        {
            if (string.IsNullOrEmpty(model))
                throw new ArgumentException("Name of the target model is required", "model");

            this.ModelName = model;
        }
    }
}
