/*
 * Turns mobile-form XML into a tree of configured containers. The public entry points parse a
 * string or take elements. GetContainers then maps each recognized element name to a container
 * type, builds that type's settings from a Settings child, and passes the result to
 * ConfigureContainer. ConfigureContainer reads the shared attributes and calls GetContainers again
 * on qualifying children, so the tree is built depth-first by mutual recursion. Form, field,
 * relationship and action containers come back wrapped in their typed views, and other kinds are
 * returned as configured. Attribute text becomes expressions through one parser created per
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PrineVan.Core.Configuration.Expressions.Parsers;
using PrineVan.Mobile.Core.Configuration.Expressions.Converters;
using PrineVan.Mobile.Hub.Configuration.Models;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Expressions;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Models;
using Action = PrineVan.Mobile.Hub.Configuration.Forms.Action;

namespace PrineVan.Mobile.Hub.Configuration.Forms.Providers
{
    public class XmlConfigurationContainerProvider
    {
        /// <summary>
        /// Every Parse call goes through this one parser, built in the constructor with the
        /// converter's shared instance.
        /// </summary>
        private ApplicationConfigurationExpressionParser expressionParser;

        /// <summary>
        /// Container element names. GetContainers switches on these, and ConfigureContainer uses
        /// all of them except MobileForm to pick child containers.
        /// </summary>
        private const string ELEMENT_MOBILEFORM = "MobileForm";
        private const string ELEMENT_USERINTERFACE = "UserInterface";
        private const string ELEMENT_COMPONENT = "Component";
        private const string ELEMENT_DATAPOINT = "DataPoint";
        private const string ELEMENT_FORMFIELD = "FormField";
        private const string ELEMENT_RELATIONSHIP = "Relationship";
        private const string ELEMENT_SUMMARY = "Summary";
        private const string ELEMENT_ACTION = "Action";

        /// <summary>
        /// Elements nested under a container's Settings element, or under a relationship's Lookup
        /// element.
        /// </summary>
        private const string ELEMENT_SETTINGS = "Settings";
        private const string ELEMENT_SETTING = "Setting";
        private const string ELEMENT_LOOKUP = "Lookup";
        private const string ELEMENT_VIEW = "View";
        private const string ELEMENT_FILTER = "Filter";
        private const string ELEMENT_SORT = "Sort";
        private const string ELEMENT_DEFAULTFILTER = "DefaultFilter";

        /// <summary>
        /// Attribute names; GetAttributeValue reads a missing attribute as null.
        /// </summary>
        private const string ATTRIBUTE_NAME = "Name";
        private const string ATTRIBUTE_TITLE = "Title";
        private const string ATTRIBUTE_DESCRIPTION = "Description";
        private const string ATTRIBUTE_HELPTEXT = "HelpText";
        private const string ATTRIBUTE_VISIBLE = "Visible";
        private const string ATTRIBUTE_EDITABLE = "Editable";
        private const string ATTRIBUTE_READPERMISSIONS = "ReadPermissions";
        private const string ATTRIBUTE_UPDATEPERMISSIONS = "UpdatePermissions";
        private const string ATTRIBUTE_ENTITYNAME = "EntityName";
        private const string ATTRIBUTE_STATENAMES = "StateNames";
        private const string ATTRIBUTE_MAXIMUM = "Maximum";
        private const string ATTRIBUTE_MINIMUM = "Minimum";
        private const string ATTRIBUTE_FIELDTYPE = "FieldType";
        private const string ATTRIBUTE_LENGTH = "Length";
        private const string ATTRIBUTE_DEFAULTVALUE = "DefaultValue";
        private const string ATTRIBUTE_SUBJECT = "Subject";
        private const string ATTRIBUTE_OPERATOR = "Operator";
        private const string ATTRIBUTE_VALUE = "Value";
        private const string ATTRIBUTE_NEGATE = "Negate";
        private const string ATTRIBUTE_ASCENDING = "Ascending";
        private const string ATTRIBUTE_KEY = "Key";
        private const string ATTRIBUTE_CATEGORY = "Category";
        private const string ATTRIBUTE_ACTIONTYPE = "ActionType";
        private const string ATTRIBUTE_ARGUMENT = "Argument";

        public XmlConfigurationContainerProvider()
        {
            expressionParser = new ApplicationConfigurationExpressionParser(ApplicationConfigurationExpressionValueConverter.Instance);
        }

        /// <summary>
        /// Null or empty input yields null, and malformed XML makes XElement.Parse throw. Otherwise
        /// the root element itself is handed on, unlike GetMobileForms(string), which searches
        /// below the root.
        /// </summary>
        public IForm GetMobileForm(string xmlString)
        {
            if (string.IsNullOrEmpty(xmlString))
            {
                return null;
            }

            XElement element = XElement.Parse(xmlString);
            return GetMobileForm(element);
        }

        public IForm GetMobileForm(XElement node)
        {
            if (node == null)
            {
                return null;
            }

            // The single node is wrapped so that both overloads share GetContainers.
            // FirstOrDefault gives null when the node's name is not a recognized container
            // element.
            return GetMobileForms(new[] { node }).FirstOrDefault();
        }

        public IEnumerable<IForm> GetMobileForms(string xmlString)
        {
            if (string.IsNullOrEmpty(xmlString))
            {
                return Enumerable.Empty<IForm>();
            }

            XElement element = XElement.Parse(xmlString);
            // Descendants searches every depth below the root but not the root itself. A document
            // whose root is its only MobileForm therefore returns no forms, while MobileForm
            // elements nested anywhere are found, including ones inside another form.
            return GetMobileForms(element.Descendants(ELEMENT_MOBILEFORM));
        }

        public IEnumerable<IForm> GetMobileForms(IEnumerable<XElement> nodes)
        {
            if (nodes == null)
            {
                return Enumerable.Empty<IForm>();
            }

            // The list is built eagerly, but Cast is lazy, so a cast failure from a non-form
            // container appears only when the result is enumerated.
            return GetContainers(nodes).Cast<IForm>();
        }

        #region Private Methods

        /// <summary>
        /// Builds one container per recognized element, in document order. Unrecognized names such
        /// as Settings are skipped without error, and each container is fully configured, children
        /// included, before the next element is read. Example: &lt;MobileForm&gt;&lt;Component
        /// Name="c"&gt;&lt;FormField Name="f"/&gt;&lt;/Component&gt;&lt;/MobileForm&gt; gives a
        /// Form whose child is a FormComponent container holding a Field; that FormField has no
        /// Settings child, so its settings are null.
        /// </summary>
        private IEnumerable<IContainer> GetContainers(IEnumerable<XElement> nodes)
        {
            List<IContainer> containers = new List<IContainer>();

            foreach (XElement element in nodes)
            {
                Container container = null;
                switch (element.Name.LocalName)
                {
                    case ELEMENT_MOBILEFORM:
                        // Settings come only from the direct Settings child. With none, the
                        // configure helper returns null and the container is created with null
                        // settings.
                        container = Container.Create(ContainerType.Form, ConfigureFormSettings(element.Element(ELEMENT_SETTINGS)));
                        break;
                    case ELEMENT_USERINTERFACE:
                        // These kinds carry no type-specific settings, so the single-argument
                        // Create is used.
                        container = Container.Create(ContainerType.UserInterface);
                        break;
                    case ELEMENT_COMPONENT:
                        container = Container.Create(ContainerType.FormComponent);
                        break;
                    case ELEMENT_SUMMARY:
                        container = Container.Create(ContainerType.FormSummary);
                        break;
                    case ELEMENT_DATAPOINT:
                        container = Container.Create(ContainerType.FormDataPoint);
                        break;
                    case ELEMENT_FORMFIELD:
                        container = Container.Create(ContainerType.FormField, ConfigureFormFieldSettings(element.Element(ELEMENT_SETTINGS)));
                        break;
                    case ELEMENT_RELATIONSHIP:
                        container = Container.Create(ContainerType.FormRelationship, ConfigureFormRelationshipSettings(element.Element(ELEMENT_SETTINGS)));
                        break;
                    case ELEMENT_ACTION:
                        container = Container.Create(ContainerType.FormAction, ConfigureFormActionSettings(element.Element(ELEMENT_SETTINGS)));
                        break;
                }

                if (container != null)
                {
                    // Configure container and attempt to upgrade mobile specific containers
                    IContainer configuredContainer = ConfigureContainer(container, element);
                    // The switch runs on the configured container's type rather than on the
                    // element name, so each case hands its wrapper exactly the type that wrapper's
                    // constructor checks for.
                    switch (configuredContainer.ContainerType)
                    {
                        case ContainerType.Form:
                            containers.Add(new Form(configuredContainer));
                            break;
                        case ContainerType.FormField:
                            containers.Add(new Field(configuredContainer));
                            break;
                        case ContainerType.FormRelationship:
                            containers.Add(new Relationship(configuredContainer));
                            break;
                        case ContainerType.FormAction:
                            containers.Add(new Action(configuredContainer));
                            break;
                        default:
                            // Don't attempt an upgrade
                            containers.Add(configuredContainer);
                            break;
                    }
                }
            }

            return containers;
        }

        /// <summary>
        /// Returns null when there is no Settings element. Otherwise the Setting children become
        /// the keyed dictionary, and EntityName and StateNames are copied as raw strings, null if
        /// absent.
        /// </summary>
        private FormSettings ConfigureFormSettings(XElement element)
        {
            FormSettings settings = null;

            if (element != null)
            {
                settings = new FormSettings(GetSettingDictionary(element));
                settings.EntityName = GetAttributeValue(ATTRIBUTE_ENTITYNAME, element);
                settings.StateNames = GetAttributeValue(ATTRIBUTE_STATENAMES, element);
            }

            return settings;
        }

        /// <summary>
        /// Returns null when there is no Settings element; each attribute below is optional.
        /// </summary>
        private FieldSettings ConfigureFormFieldSettings(XElement element)
        {
            FieldSettings settings = null;
            
            if (element != null)
            {
                settings = new FieldSettings(GetSettingDictionary(element));
                string value = GetAttributeValue(ATTRIBUTE_FIELDTYPE, element);

                // An absent or unparsable FieldType leaves the enum at its zero value instead of
                // throwing; this Enum.TryParse overload is case-sensitive and also accepts numeric
                // strings.
                FieldType fieldType;
                if (Enum.TryParse(value, out fieldType))
                {
                    settings.FieldType = fieldType;
                }

                value = GetAttributeValue(ATTRIBUTE_LENGTH, element);

                // Length stays null unless the attribute parses as an Int32: "12" gives 12, while
                // "12.5" or a number too large for Int32 leaves it null.
                int length;
                if (Int32.TryParse(value, out length))
                {
                    settings.Length = length;
                }

                value = GetAttributeValue(ATTRIBUTE_DEFAULTVALUE, element);
                // This must run after FieldType is assigned, because the default value is parsed
                // against the runtime type derived from it. With no valid FieldType, that type
                // comes from the enum's zero value.
                settings.DefaultValue = value == null ? null : GetConfigurationExpressionFromString(value, settings.FieldType.GetRuntimeType(true));
            }

            return settings;
        }

        /// <summary>
        /// Returns null when there is no Settings element. Minimum and Maximum become nullable
        /// integer expressions only when present. A Lookup child contributes filter, sort and
        /// default-filter lists, each left null rather than empty when it has no elements.
        /// </summary>
        private RelationshipSettings ConfigureFormRelationshipSettings(XElement element)
        {
            RelationshipSettings settings = null;
            
            if (element != null)
            {
                settings = new RelationshipSettings(GetSettingDictionary(element));
                // EntityName is read first because every ModelFieldPath built for the lookup below
                // is rooted at it.
                settings.EntityName = GetAttributeValue(ATTRIBUTE_ENTITYNAME, element);

                string value = GetAttributeValue(ATTRIBUTE_MAXIMUM, element);
                settings.Maximum = value == null ? null : GetConfigurationExpressionFromString<int?>(value);

                value = GetAttributeValue(ATTRIBUTE_MINIMUM, element);
                settings.Minimum = value == null ? null : GetConfigurationExpressionFromString<int?>(value);

                // Lookup and View are looked up inside the Settings element, not inside the
                // container element.
                XElement lookupNode = element.Element(ELEMENT_LOOKUP);
                if (lookupNode != null)
                {
                    IEnumerable<XElement> filterNodes = lookupNode.Elements(ELEMENT_FILTER);
                    IEnumerable<XElement> sortNodes = lookupNode.Elements(ELEMENT_SORT);
                    IEnumerable<XElement> defaultFilterNodes = lookupNode.Elements(ELEMENT_DEFAULTFILTER);

                    IList<IModelFieldPredicateExpression> filterExpressions = null;
                    if (filterNodes != null && filterNodes.Any())
                    {
                        filterExpressions = new List<IModelFieldPredicateExpression>();
                        foreach (XElement filterNode in filterNodes)
                        {
                            // Subject names a field on the relationship's entity, and that field
                            // path's runtime type decides how Value is parsed.
                            ModelFieldPath fieldPath = new ModelFieldPath(settings.EntityName, GetAttributeValue(ATTRIBUTE_SUBJECT, filterNode));
                            value = GetAttributeValue(ATTRIBUTE_NEGATE, filterNode);
                            // Negate defaults to false when absent. Any text other than true or
                            // false (case-insensitive) makes Boolean.Parse throw FormatException.
                            bool negate = value == null ? false : Boolean.Parse(value);

                            value = GetAttributeValue(ATTRIBUTE_OPERATOR, filterNode);
                            // Operator is required: a missing attribute makes Enum.Parse throw
                            // ArgumentNullException, and an unknown name makes it throw
                            // ArgumentException.
                            PredicateOperator @operator = (PredicateOperator)Enum.Parse(typeof(PredicateOperator), value);

                            value = GetAttributeValue(ATTRIBUTE_VALUE, filterNode);
                            IConfigurationExpression expression = GetConfigurationExpressionFromString(value, fieldPath.GetRuntimeType());

                            filterExpressions.Add(new ModelFieldPredicateExpression(fieldPath, negate, @operator, expression));
                        }
                    }

                    IList<IModelFieldSortClause> sortExpressions = null;
                    if (sortNodes != null && sortNodes.Any())
                    {
                        sortExpressions = new List<IModelFieldSortClause>();
                        foreach (XElement sortNode in sortNodes)
                        {
                            ModelFieldPath fieldPath = new ModelFieldPath(settings.EntityName, GetAttributeValue(ATTRIBUTE_SUBJECT, sortNode));

                            value = GetAttributeValue(ATTRIBUTE_ASCENDING, sortNode);
                            // Unlike Negate, which becomes a plain bool, Ascending is kept as a
                            // boolean configuration expression.
                            IConfigurationExpression<bool> expression = GetConfigurationExpressionFromString<bool>(value);

                            sortExpressions.Add(new ModelFieldSortClause(fieldPath, expression));
                        }
                    }

                    IList<IModelFieldPredicateExpression> defaultFilterExpressions = null;
                    if (defaultFilterNodes != null && defaultFilterNodes.Any())
                    {
                        defaultFilterExpressions = new List<IModelFieldPredicateExpression>();
                        foreach (XElement defaultFilterNode in defaultFilterNodes)
                        {
                            // Default filters are read exactly like filters but are kept in their
                            // own list.
                            ModelFieldPath fieldPath = new ModelFieldPath(settings.EntityName, GetAttributeValue(ATTRIBUTE_SUBJECT, defaultFilterNode));
                            value = GetAttributeValue(ATTRIBUTE_NEGATE, defaultFilterNode);
                            bool negate = value == null ? false : Boolean.Parse(value);

                            value = GetAttributeValue(ATTRIBUTE_OPERATOR, defaultFilterNode);
                            PredicateOperator @operator = (PredicateOperator)Enum.Parse(typeof(PredicateOperator), value);

                            value = GetAttributeValue(ATTRIBUTE_VALUE, defaultFilterNode);
                            IConfigurationExpression expression = GetConfigurationExpressionFromString(value, fieldPath.GetRuntimeType());

                            defaultFilterExpressions.Add(new ModelFieldPredicateExpression(fieldPath, negate, @operator, expression));
                        }
                    }

                    // The lookup is created whenever a Lookup element exists, even if all three
                    // lists are null.
                    RelationshipLookup lookup = new RelationshipLookup(filterExpressions, sortExpressions, defaultFilterExpressions);
                    settings.Lookup = lookup;
                }

                XElement viewNode = element.Element(ELEMENT_VIEW);
                if (viewNode != null)
                {
                    // Only the presence of a View element matters; its attributes and children are
                    // not read.
                    RelationshipView view = new RelationshipView();
                    settings.View = view;
                }
            }

            return settings;
        }

        /// <summary>
        /// Returns null when there is no Settings element. Category, ActionType and Argument are
        /// stored as raw attribute strings, not as expressions.
        /// </summary>
        private ActionSettings ConfigureFormActionSettings(XElement element)
        {
            ActionSettings settings = null;

            if (element != null)
            {
                settings = new ActionSettings(GetSettingDictionary(element));
                settings.Category = GetAttributeValue(ATTRIBUTE_CATEGORY, element);
                settings.ActionType = GetAttributeValue(ATTRIBUTE_ACTIONTYPE, element);
                settings.Argument = GetAttributeValue(ATTRIBUTE_ARGUMENT, element);
            }

            return settings;
        }

        /// <summary>
        /// Collects Key/Value pairs from the direct Setting children and parses each value as a
        /// string expression. Entries with a missing or empty Key are dropped, and the first of
        /// duplicate keys wins: Key=a Value=1 followed by Key=a Value=2 keeps only 1. With no
        /// usable entries it returns null, the same value the parameterless settings constructors
        /// pass to the base.
        /// </summary>
        private IDictionary<string, IConfigurationExpression<string>> GetSettingDictionary(XElement element)
        {
            IDictionary<string, IConfigurationExpression<string>> settings =
                new Dictionary<string, IConfigurationExpression<string>>();
            IEnumerable<XElement> settingNodes = element.Elements(ELEMENT_SETTING);

            foreach (XElement settingNode in settingNodes)
            {
                string key = GetAttributeValue(ATTRIBUTE_KEY, settingNode);
                string value = GetAttributeValue(ATTRIBUTE_VALUE, settingNode);
                if (!string.IsNullOrEmpty(key) && !settings.ContainsKey(key))
                {
                    settings.Add(key, GetConfigurationExpressionFromString<string>(value));
                }
            }

            if (!settings.Any())
            {
                return null;
            }

            return settings;
        }

        /// <summary>
        /// Applies the attributes common to all container kinds, then attaches the children. Title,
        /// Description and HelpText become string expressions and Visible and Editable become
        /// boolean expressions; each stays null when its attribute is absent.
        /// </summary>
        private IContainer ConfigureContainer(Container toConfigure, XElement element)
        {
            if (toConfigure == null)
            {
                throw new ArgumentNullException("toConfigure");
            }

            toConfigure.Name = GetAttributeValue(ATTRIBUTE_NAME, element);
            string value = GetAttributeValue(ATTRIBUTE_TITLE, element);
            toConfigure.Title = value == null ? null : GetConfigurationExpressionFromString<string>(value);
            value = GetAttributeValue(ATTRIBUTE_DESCRIPTION, element);
            toConfigure.Description = value == null ? null : GetConfigurationExpressionFromString<string>(value);
            value = GetAttributeValue(ATTRIBUTE_HELPTEXT, element);
            toConfigure.HelpText = value == null ? null : GetConfigurationExpressionFromString<string>(value);

            value = GetAttributeValue(ATTRIBUTE_VISIBLE, element);
            toConfigure.Visible = value == null ? null : GetConfigurationExpressionFromString<bool>(value);
            value = GetAttributeValue(ATTRIBUTE_READPERMISSIONS, element);
            toConfigure.ReadPermissions = value == null ? null : GetPermissionListFromString(value);
            value = GetAttributeValue(ATTRIBUTE_EDITABLE, element);
            toConfigure.Editable = value == null ? null : GetConfigurationExpressionFromString<bool>(value);
            value = GetAttributeValue(ATTRIBUTE_UPDATEPERMISSIONS, element);
            toConfigure.UpdatePermissions = value == null ? null : GetPermissionListFromString(value);

            // MobileForm is not in this list, so a nested form element is not added as a child,
            // and Settings or any other non-container child is ignored as well.
            string[] validContainers = new string[] { 
                ELEMENT_USERINTERFACE, ELEMENT_COMPONENT, ELEMENT_SUMMARY, 
                ELEMENT_DATAPOINT, ELEMENT_FORMFIELD, ELEMENT_RELATIONSHIP, ELEMENT_ACTION
            };
            // Matching uses the full name, so these constants match only elements that have no XML
            // namespace.
            IEnumerable<XElement> childNodes = element.Elements().Where(e =>
                validContainers.Contains(e.Name.ToString())
            );
            // Recursion into GetContainers configures and wraps each child before it is added,
            // preserving document order.
            foreach (IContainer child in GetContainers(childNodes))
            {
                toConfigure.AddContainer(child);
            }

            return toConfigure;
        }

        /// <summary>
        /// The generic overload fixes the result type at compile time. The Type overload below
        /// takes it at runtime for values whose type depends on the data, such as field defaults
        /// and filter values.
        /// </summary>
        private IConfigurationExpression<TResult> GetConfigurationExpressionFromString<TResult>(string value)
        {
            return expressionParser.Parse<TResult>(value);
        }

        private IConfigurationExpression GetConfigurationExpressionFromString(string value, Type resultType)
        {
            return expressionParser.Parse(value, resultType);
        }

        private IConfigurationExpression GetConfigurationExpressionFromString(string value)
        {
            return expressionParser.Parse(value, null);
        }

        private IEnumerable<IPermission> GetPermissionListFromString(string value)
        {
            return null;
        }

        /// <summary>
        /// Returns null rather than throwing for a missing attribute. An attribute that is present
        /// but empty returns the empty string, which callers treat as set.
        /// </summary>
        private string GetAttributeValue(string attributeName, XElement element)
        {
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return attribute.Value;
            }
            return null;
        }

        #endregion
    }
}
