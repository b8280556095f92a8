/*
 * Holds one configuration model: its name, its table, and its fields and relationships. Fields and
 * relationships sit in separate lists but share one name set, so a field and a relationship cannot
 * carry the same name. Add checks this before appending anything. Both lists keep insertion order
 * and are exposed as sequences of the platform interfaces.
 */
using System;
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Configuration.Models
{
    using Platform = PrineVan.Platform.Configuration.Models;

    public class Model : Platform.IModel
    {
        public string Name { get; set; }

        public bool Internationalizable { get; set; }

        public string TableName { get; set; }

        /// <summary>
        /// Records every field and relationship name added so far. HashSet&lt;string&gt; compares
        /// ordinally and case-sensitively by default, so "Id" and "id" can both be added.
        /// </summary>
        private HashSet<string> usedNames;

        private List<Platform.IModelField> fields;
        public IEnumerable<Platform.IModelField> Fields
        {
            get { return this.fields; }
        }

        private List<Platform.IModelRelationship> relationships;
        public IEnumerable<Platform.IModelRelationship> Relationships
        {
            get { return this.relationships; }
        }

        public Model()
        {
            this.usedNames = new HashSet<string>();
            this.fields = new List<Platform.IModelField>();
            this.relationships = new List<Platform.IModelRelationship>();
        }

        /// <summary>
        /// All checks run before either collection is touched, so a rejected field leaves the model
        /// unchanged. A null field throws ArgumentNullException, a null or empty name throws
        /// ArgumentException, and a repeated name throws InvalidOperationException.
        /// </summary>
        public void Add(Platform.IModelField field)
        {
            if (field == null)
                throw new ArgumentNullException("field");
            
            if (string.IsNullOrEmpty(field.Name))
                throw new ArgumentException("Field name is required");

            if (usedNames.Contains(field.Name))
                throw new InvalidOperationException("The model already contains a field or relationship named " + field.Name);

            this.usedNames.Add(field.Name);
            this.fields.Add(field);
        }

        /// <summary>
        /// Follows the same order and rules as the field overload and checks against the same
        /// shared name set.
        /// </summary>
        public void Add(Platform.IModelRelationship relationship)
        {
            if (relationship == null)
                throw new ArgumentNullException("relationship");

            if (string.IsNullOrEmpty(relationship.Name))
                throw new ArgumentException("Relationship name is required");

            if (usedNames.Contains(relationship.Name))
                throw new InvalidOperationException("The model already contains a field or relationship named " + relationship.Name);

            this.usedNames.Add(relationship.Name);
            this.relationships.Add(relationship);
        }
    }
}
