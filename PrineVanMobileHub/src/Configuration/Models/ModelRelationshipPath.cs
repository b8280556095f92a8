/*
 * An immutable reference to a relationship by model name and relationship name, built directly or
 * through ModelPathExtensions.Relationship. Both names must be non-empty, so a constructed
 * instance always holds two non-empty strings.
 */
using System;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public class ModelRelationshipPath : IModelPath<IModelRelationship>
    {
        public string ModelName { get; private set; }

        public string RelationshipName { get; private set; }

        public ModelRelationshipPath(string model, string relationship)
        {
            if (string.IsNullOrEmpty(model))
                throw new ArgumentException("Name of the target model is required", "model");

            if (string.IsNullOrEmpty(relationship))
                throw new ArgumentException("Name of the target model relationship is required", "relationship");

            this.ModelName = model;
            this.RelationshipName = relationship;
        }
    }
}
