/*
 * Extension methods that build a field or relationship path from a model path by copying its model
 * name. The model path must not be null, and an empty member name is rejected by the path
 * constructor.
 */
using System;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public static class ModelPathExtensions
    {
        public static ModelFieldPath Field(this ModelPath model, string field)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            return new ModelFieldPath(model.ModelName, field);
        }

        public static ModelRelationshipPath Relationship(this ModelPath model, string relationship)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            return new ModelRelationshipPath(model.ModelName, relationship);
        }
    }
}
