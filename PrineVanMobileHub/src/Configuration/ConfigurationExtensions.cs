/*
 * Maps configuration model fields to the CLR types that hold their values at run time. A field
 * path is first resolved to its field through the current model set. The field's type and its
 * Required flag are then passed to the enum overload, which picks the type with a switch.
 */
using System;
using PrineVan.Mobile.Hub.Configuration.Models;
using Model = PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Resolves the path to a field and returns that field's runtime type. A path that is not a
        /// ModelFieldPath fails the cast and yields null, as does a path naming an unknown model or
        /// field.
        /// </summary>
        public static Type GetRuntimeType(this Model.IModelPath<Model.IModelField> path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            var modelPath = path as ModelFieldPath;
            var field = ModelUtilities.GetModelFieldByPath(modelPath);
            return field != null ? GetRuntimeType(field) : null;
        }

        public static Type GetRuntimeType(this Model.IModelField field)
        {
            if (field == null)
                throw new ArgumentNullException("field");

            return GetRuntimeType(field.FieldType, field.Required);
        }

        /// <summary>
        /// The text types and Blob map to reference types whatever nullable says. The value-type
        /// cases return the Nullable&lt;T&gt; form when nullable is true; for example, Number with
        /// true gives int? and with false gives int. Any enum value not listed throws
        /// NotSupportedException.
        /// </summary>
        public static Type GetRuntimeType(this PrineVan.Platform.Configuration.FieldType fieldType, bool nullable)
        {
            switch (fieldType)
            {
                case PrineVan.Platform.Configuration.FieldType.AnsiText:
                case PrineVan.Platform.Configuration.FieldType.String:
                    return typeof(string);

                case PrineVan.Platform.Configuration.FieldType.Bit:
                    return nullable ? typeof(bool?) : typeof(bool);

                case PrineVan.Platform.Configuration.FieldType.Number:
                    return nullable ? typeof(int?) : typeof(int);

                case PrineVan.Platform.Configuration.FieldType.Float:
                    return nullable ? typeof(double?) : typeof(double);

                case PrineVan.Platform.Configuration.FieldType.Decimal:
                    return nullable ? typeof(decimal?) : typeof(decimal);

                case PrineVan.Platform.Configuration.FieldType.Date:
                case PrineVan.Platform.Configuration.FieldType.DateTime:
                case PrineVan.Platform.Configuration.FieldType.TimeFrame:
                    return nullable ? typeof(DateTime?) : typeof(DateTime);

                case PrineVan.Platform.Configuration.FieldType.Guid:
                    return nullable ? typeof(Guid?) : typeof(Guid);

                case PrineVan.Platform.Configuration.FieldType.Blob:
                    return typeof(byte[]);

                default:
                    throw new NotSupportedException("Unsupported field type " + fieldType);
            }
        }
    }
}
