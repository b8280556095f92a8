/*
 * Resolves model names and field paths to the model definitions held by ModelProvider.Current.
 * Names are matched case-insensitively in the current culture, and the first match is returned. A
 * lookup returns null when the path or name is empty, no provider is set, or nothing matches.
 */
using System;
using System.Linq;
using PrineVan.Mobile.Core.Configuration.Models;
using PrineVan.Mobile.Core.Linq;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    public static class ModelUtilities
    {
        public static IModel GetModelByName(string name)
        {
            if (string.IsNullOrEmpty(name) || ModelProvider.Current == null)
                return null;

            var models = ModelProvider.Current.GetModels();
            if (models.IsNotEmpty())
                return models.Where(m => m.Name.Equals(name, System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

            return null;
        }

        public static IModel GetModelByPath(ModelPath path)
        {
            if (path == null)
                return null;

            return GetModelByName(path.ModelName);
        }

        public static IModelField GetModelFieldByPath(ModelFieldPath path)
        {
            if (path == null)
                return null;

            var model = GetModelByName(path.ModelName);
            // Fields are searched only when the model was found and has a field list. For example,
            // the path ("Agency", "title") matches the field "Title" because case is ignored.
            if (model != null && model.Fields != null)
                return model.Fields.Where(f => f.Name.Equals(path.FieldName, System.StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

            return null;
        }
    }
}
