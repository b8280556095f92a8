/*
 * Builds an in-memory tree of workflow configuration from XML. Each WorkflowEntity element becomes
 * an entity, its EntityState children become states, and each state gets its Relationship
 * elements, nested to any depth, and its StateTransition elements. Parsing is one eager pass that
 * copies attributes into private model classes and wires back references, so states point to their
 * entity and transitions to their source state. An entity's model and a transition's target state
 * are looked up by name only when first read, then cached. Relationship Minimum and Maximum values
 * become configuration expressions rather than plain integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PrineVan.Core.Configuration.Expressions.Parsers;
using PrineVan.Core.Platform.Configuration.Workflows;
using PrineVan.Mobile.Core.Configuration.Expressions.Converters;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Models;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Core.Configuration.Providers
{
    public class XmlConfigurationWorkflowProvider
    {
        /// <summary>
        /// Created once in the constructor and used only to turn relationship Minimum and Maximum
        /// attributes into expressions.
        /// </summary>
        private ApplicationConfigurationExpressionParser expressionParser;

        #region XML Element/Attribute Constants
        // Element Names
        private const string ELEMENT_WORKFLOW = "WorkflowEntity";
        private const string ELEMENT_STATE = "EntityState";
        private const string ELEMENT_FIELD = "Field";
        private const string ELEMENT_RELATIONSHIP = "Relationship";
        private const string ELEMENT_FILTER = "Filter";
        private const string ELEMENT_DEFAULTFILTER = "Default";
        private const string ELEMENT_TRANSITION = "StateTransition";
        // Attribute Names
        private const string ATTRIBUTE_NAME = "Name";
        private const string ATTRIBUTE_MODEL = "Model";
        private const string ATTRIBUTE_MODELPATH = "Path";
        private const string ATTRIBUTE_METHOD = "Method";
        private const string ATTRIBUTE_TITLE = "Title";
        private const string ATTRIBUTE_TITLEPLURAL = "TitlePlural";
        private const string ATTRIBUTE_DESCRIPTION = "Description";
        private const string ATTRIBUTE_LENGTH = "Length";
        private const string ATTRIBUTE_REQUIRED = "Required";
        private const string ATTRIBUTE_DEFAULTVALUE = "DefaultValue";
        private const string ATTRIBUTE_MINIMUM = "Minimum";
        private const string ATTRIBUTE_MAXIMUM = "Maximum";
        private const string ATTRIBUTE_STATUS = "StatusCode";
        private const string ATTRIBUTE_CATEGORY = "CategoryCode";
        private const string ATTRIBUTE_SUBJECT = "Subject";
        private const string ATTRIBUTE_OPERATOR = "Operator";
        private const string ATTRIBUTE_VALUE = "Value";
        private const string ATTRIBUTE_NEGATE = "Negate";
        private const string ATTRIBUTE_TOSTATE = "To";
        private const string ATTRIBUTE_WORKFLOWENTITY = "EntityName";
        private const string ATTRIBUTE_WORKFLOWSTATE = "StateName";
        #endregion XML Element/Attribute Constants

        public XmlConfigurationWorkflowProvider()
        {
            expressionParser = new ApplicationConfigurationExpressionParser(ApplicationConfigurationExpressionValueConverter.Instance);
        }

        #region Workflows
        public IEnumerable<IWorkflowEntity> GetWorkflows(String xmlString)
        {
            // XElement.Parse throws on malformed XML. DescendantsAndSelf also matches the root, so
            // the input may be a single WorkflowEntity element or a document holding them at any
            // depth. The element names carry no XML namespace, so elements in a namespace do not
            // match.
            var element = XElement.Parse(xmlString);
            return GetWorkflows(element.DescendantsAndSelf(ELEMENT_WORKFLOW));
        }

        public IEnumerable<IWorkflowEntity> GetWorkflows(IEnumerable<XElement> elements)
        {
            if (elements != null)
            {
                // ToList materializes the results once. A lazy Select would build new objects on
                // every enumeration, so the back references held by states and transitions would
                // stop pointing at the instances the caller holds.
                return elements.Select(e => GetWorkflow(e)).ToList();
            }
            return Enumerable.Empty<IWorkflowEntity>();
        }

        public IWorkflowEntity GetWorkflow(String xmlString)
        {
            var element = XElement.Parse(xmlString);
            return GetWorkflow(element);
        }

        private IWorkflowEntity GetWorkflow(XElement element)
        {
            // The entity is created before its states so that each state can be given it as its
            // parent.
            var workflowEntity = new WorkflowEntity
            {
                Name = GetAttributeValue(ATTRIBUTE_NAME, element),
                ModelName = GetAttributeValue(ATTRIBUTE_MODEL, element),
                CategoryCode = GetAttributeValue(ATTRIBUTE_CATEGORY, element),
                TitleValue = GetAttributeValue(ATTRIBUTE_TITLE, element),
                TitlePlural = GetAttributeValue(ATTRIBUTE_TITLEPLURAL, element),
                DescriptionValue = GetAttributeValue(ATTRIBUTE_DESCRIPTION, element)
            };

            workflowEntity.States = GetWorkflowStates(workflowEntity, element.Elements(ELEMENT_STATE));
            return workflowEntity;
        }
        #endregion Workflows

        #region Workflow States
        private IEnumerable<IWorkflowState> GetWorkflowStates(WorkflowEntity parent, IEnumerable<XElement> elements)
        {
            if (elements != null)
            {
                return elements.Select(e => GetWorkflowState(parent, e)).ToList();
            }
            return Enumerable.Empty<IWorkflowState>();
        }

        private IWorkflowState GetWorkflowState(WorkflowEntity parent, XElement element)
        {
            var state = new WorkflowState()
            {
                Name = GetAttributeValue(ATTRIBUTE_NAME, element),
                Entity = parent,
                StatusCode = GetAttributeValue(ATTRIBUTE_STATUS, element),
                TitleValue = GetAttributeValue(ATTRIBUTE_TITLE, element),
                DescriptionValue = GetAttributeValue(ATTRIBUTE_DESCRIPTION, element)
            };

            // Transitions receive the state as their source because target resolution may fall
            // back to that state's entity; relationships need no parent.
            state.Relationships = GetWorkflowRelationships(element.Elements(ELEMENT_RELATIONSHIP));
            state.Transitions = GetWorkflowTransitions(state, element.Elements(ELEMENT_TRANSITION));
            return state;
        }
        #endregion Workflow States

        #region Workflow Relationships
        private IEnumerable<IWorkflowRelationship> GetWorkflowRelationships(IEnumerable<XElement> elements)
        {
            if (elements != null)
            {
                return elements.Select(e => GetWorkflowRelationship(e)).ToList();
            }
            return Enumerable.Empty<IWorkflowRelationship>();
        }

        private IWorkflowRelationship GetWorkflowRelationship(XElement element)
        {
            var relationship = new WorkflowRelationship()
            {
                Name = GetAttributeValue(ATTRIBUTE_NAME, element),
                Title = GetAttributeValue(ATTRIBUTE_TITLE, element),
                TitlePlural = GetAttributeValue(ATTRIBUTE_TITLEPLURAL, element),
                Description = GetAttributeValue(ATTRIBUTE_DESCRIPTION, element)
            };

            var methodString = GetAttributeValue(ATTRIBUTE_METHOD, element);
            WorkflowEntityValueMethod method;
            // Enum.TryParse is case sensitive and also accepts numeric text; when the attribute is
            // missing or unrecognized, Method keeps the enum's default value.
            if (Enum.TryParse(methodString, out method))
            {
                relationship.Method = method;
            }

            methodString = GetAttributeValue(ATTRIBUTE_MAXIMUM, element);
            // A missing attribute leaves the limit null; otherwise the text is parsed into an
            // IConfigurationExpression<Int32?> rather than an integer.
            relationship.Maximum = methodString == null ? null : expressionParser.Parse<int?>(methodString);

            methodString = GetAttributeValue(ATTRIBUTE_MINIMUM, element);
            relationship.Minimum = methodString == null ? null : expressionParser.Parse<int?>(methodString);

            // Recurses into child Relationship elements, so the nesting depth follows the XML.
            relationship.Relationships = GetWorkflowRelationships(element.Elements(ELEMENT_RELATIONSHIP));
            return relationship;
        }
        #endregion Workflow Relationships

        #region Workflow Transitions
        private IEnumerable<IWorkflowTransition> GetWorkflowTransitions(WorkflowState parent, IEnumerable<XElement> elements)
        {
            if (elements != null)
            {
                return elements.Select(e => GetWorkflowTransition(parent, e)).ToList();
            }
            return Enumerable.Empty<IWorkflowTransition>();
        }

        private IWorkflowTransition GetWorkflowTransition(WorkflowState parent, XElement element)
        {
            // The target state name comes from the To attribute; EntityName is optional and only
            // selects a different entity.
            return new WorkflowTransition()
            {
                FromState = parent,
                ToEntityName = GetAttributeValue(ATTRIBUTE_WORKFLOWENTITY, element),
                ToStateName = GetAttributeValue(ATTRIBUTE_TOSTATE, element)
            };
        }
        #endregion Workflow Transitions

        #region Utility Methods
        /// <summary>
        /// Returns null rather than throwing when the attribute is absent; the Minimum and Maximum
        /// parsing relies on that null to leave a limit unset.
        /// </summary>
        private static String GetAttributeValue(String attributeName, XElement element)
        {
            var attribute = element.Attribute(attributeName);
            return attribute != null ? attribute.Value : null;
        }
        #endregion Utility Methods

        #region Private Model Classes
        /// <summary>
        /// The public Title and Description are read-only; the parser fills them through the
        /// internal TitleValue and DescriptionValue setters.
        /// </summary>
        private abstract class WorkflowElementBase
        {
            public String Name { get; set; }
            internal String TitleValue { get; set; }
            public String Title { get { return TitleValue; } }
            internal String DescriptionValue { get; set; }
            /// <summary>
            /// Returns DescriptionValue, which holds the parsed text, as Title returns TitleValue.
            /// </summary>
            public String Description { get { return DescriptionValue; } }
        }

        private sealed class WorkflowEntity : WorkflowElementBase, IConfigurationWorkflow, IWorkflowEntity, IWorkflowRootEntity
        {
            /// <summary>
            /// Only this interface view falls back to ModelName when no Name attribute was given;
            /// the public Name from the base class still returns null then. For example, an element
            /// with only Model="Order" reports Order through the interface.
            /// </summary>
            String IWorkflowEntity.Name { get { return Name ?? ModelName; } }

            internal String ModelName { get; set; }
            private IModel model;
            IModel IWorkflowEntity.Model
            {
                get
                {
                    // The lookup runs on first access and its result is cached. A null result is
                    // not cached, so the lookup runs again on the next read.
                    if (model == null)
                    {
                        model = PrineVan.Mobile.Hub.Configuration.Models.ModelUtilities.GetModelByName(ModelName);
                    }
                    return model;
                }
            }

            public IEnumerable<IWorkflowState> States { get; internal set; }
            public String CategoryCode { get; internal set; }
            public String TitlePlural { get; internal set; }
        }

        private sealed class WorkflowState : WorkflowElementBase, IWorkflowState, IWorkflowRootEntityState
        {
            public IEnumerable<IWorkflowRelationship> Relationships { get; set; }
            public IEnumerable<IWorkflowTransition> Transitions { get; set; }
            /// <summary>
            /// Held as the concrete type so that transitions can use it as their fallback entity;
            /// the interface exposes it as IWorkflowEntity.
            /// </summary>
            internal WorkflowEntity Entity { get; set; }
            IWorkflowEntity IWorkflowState.Entity { get { return Entity; } }
            public String StatusCode { get; internal set; }
        }

        private sealed class WorkflowRelationship : IWorkflowRelationship
        {
            public String Name { get; set; }

            public WorkflowEntityValueMethod Method { get; set; }

            public String Title { get; set; }
            public String TitlePlural { get; set; }
            public String Description { get; set; }
            public IEnumerable<IWorkflowRelationship> Relationships { get; set; }
            public IConfigurationExpression<Int32?> Minimum { get; set; }
            public IConfigurationExpression<Int32?> Maximum { get; set; }
        }

        private sealed class WorkflowTransition : IWorkflowTransition
        {
            private IWorkflowState toState;

            internal WorkflowState FromState { get; set; }
            IWorkflowState IWorkflowTransition.From { get { return FromState; } }

            internal String ToEntityName { get; set; }
            internal String ToStateName { get; set; }
            IWorkflowState IWorkflowTransition.To
            {
                get
                {
                    // Resolution waits until the first read, after parsing has finished. As with
                    // Model, a null result is not cached and is looked up again next time.
                    if (toState == null)
                    {
                        // With no EntityName, the target is searched in the source state's own
                        // entity. For example, a StateTransition with only To="Closed" resolves to
                        // the Closed state of the entity that contains it.
                        var entity = !String.IsNullOrEmpty(ToEntityName) ? PrineVan.Mobile.Hub.Configuration.Workflows.WorkflowEntityUtilities.GetEntityByName(ToEntityName) : FromState.Entity;
                        toState = PrineVan.Mobile.Hub.Configuration.Workflows.WorkflowEntityUtilities.GetStateByName(entity, ToStateName);
                    }
                    return toState;
                }
            }
        }
        #endregion Private Models

        [Obsolete]
        public class XmlSettings
        {
            public Boolean IncludeStates { get; set; }
            public Boolean IncludeTransitions { get; set; }
            public Boolean IncludeFields { get; set; }
            public Boolean IncludeRelationships { get; set; }
            public Boolean IncludeRelationshipFilters { get; set; }
        }
    }
}
