/*
 * Builds Model instances from XML configuration text. The Name, Internationalizable and TableName
 * attributes of a Model element set the model properties. Its direct ModelField and
 * ModelRelationship children become field and relationship objects, which are added through
 * Model.Add, so missing or repeated child names raise the exceptions Add throws. A missing
 * attribute leaves its property null or at its default, and an unrecognized enum name is ignored.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PrineVan.Mobile.Hub.Configuration.Models.Providers
{
    using Platform = PrineVan.Platform.Configuration.Models;

    public class XmlConfigurationModelProvider
    {
        private const string ELEMENT_MODEL = "Model";
        private const string ELEMENT_FIELD = "ModelField";
        private const string ELEMENT_RELATIONSHIP = "ModelRelationship";
        private const string ATTRIBUTE_NAME = "Name";
        private const string ATTRIBUTE_INTERNATIONALIZABLE = "Internationalizable";
        private const string ATTRIBUTE_TABLENAME = "TableName";
        private const string ATTRIBUTE_FIELDTYPE = "FieldType";
        private const string ATTRIBUTE_STORAGETYPE = "StorageType";
        private const string ATTRIBUTE_COLUMNNAME = "ColumnName";
        private const string ATTRIBUTE_MODEL = "Model";

        /// <summary>
        /// DescendantsAndSelf includes the root itself. Text whose root is a single Model element
        /// therefore gives one model, while a wrapper root yields every nested Model element at any
        /// depth.
        /// </summary>
        public IEnumerable<Platform.IModel> GetModels(string xmlString)
        {
            var xml = XElement.Parse(xmlString);
            return GetModels(xml.DescendantsAndSelf(ELEMENT_MODEL));
        }

        public IEnumerable<Platform.IModel> GetModels(IEnumerable<XElement> nodes)
        {
            var models = new List<Platform.IModel>();
            foreach (var node in nodes)
            {
                var model = GetModel(node);
                if (model != null)
                    models.Add(model);
            }
            return models;
        }

        public Platform.IModel GetModel(string xmlString)
        {
            var xml = XElement.Parse(xmlString);
            return GetModel(xml);
        }

        /// <summary>
        /// The element's own name is not checked, so any element is read as a model; attributes it
        /// lacks come back null.
        /// </summary>
        public Platform.IModel GetModel(XElement element)
        {
            var model = new Model();
            model.Name = GetAttributeValue(ATTRIBUTE_NAME, element);

            var internationalizable = GetAttributeValue(ATTRIBUTE_INTERNATIONALIZABLE, element);
            // An absent attribute means false. A present value goes through bool.Parse, which
            // accepts "True" or "false" in any case but throws FormatException for anything else,
            // such as "1".
            model.Internationalizable = (internationalizable != null && bool.Parse(internationalizable));

            model.TableName = GetAttributeValue(ATTRIBUTE_TABLENAME, element);

            // Fields are added before relationships, so when a relationship reuses a field's name,
            // the relationship is the one rejected.
            foreach (var field in GetModelFields(element.Elements(ELEMENT_FIELD)))
                model.Add(field);

            foreach (var relationship in GetModelRelationships(element.Elements(ELEMENT_RELATIONSHIP)))
                model.Add(relationship);

            return model;
        }

        /// <summary>
        /// Only Name, FieldType and ColumnName are read; Key, Required, Length and StorageType keep
        /// their defaults.
        /// </summary>
        private IEnumerable<Platform.IModelField> GetModelFields(IEnumerable<XElement> nodes)
        {
            var fields = new List<Platform.IModelField>();
            foreach (var node in nodes)
            {
                var field = new ModelField();
                field.Name = GetAttributeValue(ATTRIBUTE_NAME, node);

                var fieldTypeName = GetAttributeValue(ATTRIBUTE_FIELDTYPE, node);
                PrineVan.Platform.Configuration.FieldType fieldTypeEnum;
                // This Enum.TryParse overload is case-sensitive and also accepts numeric strings.
                // A missing or unknown name leaves FieldType at the enum's default value.
                if (Enum.TryParse(fieldTypeName, out fieldTypeEnum))
                    field.FieldType = fieldTypeEnum;

                var columnName = GetAttributeValue(ATTRIBUTE_COLUMNNAME, node);
                field.ColumnName = columnName;

                if (field != null)
                    fields.Add(field);
            }
            return fields;
        }

        /// <summary>
        /// Reads Name, the target Model name, StorageType and ColumnName; Minimum and Maximum stay
        /// null.
        /// </summary>
        private IEnumerable<Platform.IModelRelationship> GetModelRelationships(IEnumerable<XElement> nodes)
        {
            var relationships = new List<Platform.IModelRelationship>();
            foreach (var node in nodes)
            {
                var relationship = new ModelRelationship();
                relationship.Name = GetAttributeValue(ATTRIBUTE_NAME, node);
                relationship.ModelName = GetAttributeValue(ATTRIBUTE_MODEL, node);

                var storageTypeName = GetAttributeValue(ATTRIBUTE_STORAGETYPE, node);
                Platform.ModelRelationshipStorageType storageTypeEnum;
                // StorageType follows the same TryParse rule as FieldType: an absent or unknown
                // name keeps the enum default.
                if (Enum.TryParse(storageTypeName, out storageTypeEnum))
                    relationship.StorageType = storageTypeEnum;

                var columnName = GetAttributeValue(ATTRIBUTE_COLUMNNAME, node);
                relationship.ColumnName = columnName;

                if (relationship != null)
                    relationships.Add(relationship);
            }
            return relationships;
        }

        /// <summary>
        /// Looks up the attribute by exact local name with no namespace. An attribute present with
        /// an empty value returns an empty string, not null.
        /// </summary>
        private string GetAttributeValue(string attributeName, XElement element)
        {
            var attribute = element.Attribute(attributeName);
            if (attribute != null)
                return attribute.Value;

            return null;
        }
    }
}
