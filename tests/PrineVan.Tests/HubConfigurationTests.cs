/*
 * Reads models, workflows and a mobile form from XML strings with the hub's XML providers and
 * checks the resulting objects: names, table names, field types, resolved references and typed
 * settings. The models and workflows XML are the constants of HubTestHost, and each test also
 * creates and disposes one host.
 */
using System;
using System.Linq;
using PrineVan.Core.Configuration.Providers;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Hub.Configuration.Forms.Providers;
using PrineVan.Mobile.Hub.Configuration.Models.Providers;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Expressions;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Models;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// The forms, models and workflows XML the hub serves, read into configuration objects by the
    /// hub's own providers.
    /// </summary>
    public class HubConfigurationTests : IDisposable
    {
        /// <summary>
        /// One form whose user interface holds a component with a date field and a lookup
        /// relationship, plus a submit action. The filter's Operator and Value strings are checked
        /// below as typed values.
        /// </summary>
        private const string FormsXml = @"<Forms>
  <MobileForm Name=""Report Incident"" Title=""Incident"">
    <Settings EntityName=""Incident"" StateNames=""Draft""/>
    <UserInterface Name=""First Report"">
      <Component Name=""General"">
        <DataPoint Name=""When"">
          <FormField Name=""When""><Settings FieldType=""Date"" DefaultValue=""2024-05-01""/></FormField>
        </DataPoint>
        <DataPoint Name=""Incident Type"">
          <Relationship Name=""IncidentType""><Settings EntityName=""List Item"" Minimum=""1"">
            <Lookup><Filter Subject=""Active"" Operator=""Equal"" Value=""true""/></Lookup><View/></Settings></Relationship>
        </DataPoint>
      </Component>
    </UserInterface>
    <Action Name=""Submit""><Settings Category=""Primary"" ActionType=""Submit"" Argument=""Submitted""/></Action>
  </MobileForm>
</Forms>";

        /// <summary>
        /// xUnit builds a new class instance per test, so every test gets its own host and database
        /// file, released in Dispose.
        /// </summary>
        private readonly HubTestHost host = new HubTestHost();

        public void Dispose()
        {
            host.Dispose();
        }

        [Fact]
        public void ModelsKeepTheirFieldsAndTheOlderTypeNamesMeanTheSameTypes()
        {
            var models = new XmlConfigurationModelProvider().GetModels(HubTestHost.ModelsXml).ToList();

            Assert.Equal(new[] { "Incident", "List Item", "Person" }, models.Select(m => m.Name));
            Assert.Equal("incident", models[0].TableName);
            // The XML declares the List Item field as "Bit", and it reads as FieldType.Boolean.
            Assert.Equal(FieldType.Boolean, models[1].Fields.Single().FieldType);
            Assert.Equal(ModelRelationshipStorageType.Column, models[0].Relationships.Single().StorageType);
        }

        [Fact]
        public void WorkflowsResolveTheirModelAndTransitionTargets()
        {
            // References are resolved to objects. The Model attribute becomes the Incident model,
            // and each transition's To becomes a state of the same workflow.
            var workflow = new XmlConfigurationWorkflowProvider().GetWorkflows(HubTestHost.WorkflowsXml).Single();

            Assert.Equal(new[] { "Draft", "Submitted", "Closed" }, workflow.States.Select(s => s.Name));
            Assert.Equal("incident", workflow.Model.TableName);
            Assert.Equal("Submitted", workflow.States.First().Transitions.Single().To.Name);
            // Maximum is kept as an expression, and the text "1" evaluates to 1 without a context.
            Assert.Equal(1, workflow.States.ElementAt(1).Relationships.Single().Maximum.Evaluate());
        }

        [Fact]
        public void FormsBuildTheContainerTreeWithTypedValues()
        {
            var form = new XmlConfigurationContainerProvider().GetMobileForms(FormsXml).Single();
            // The form's children are its user interface and its action. The user interface holds
            // exactly one component.
            var component = form.Containers.Single(c => c.ContainerType == ContainerType.UserInterface).Containers.Single();
            var points = component.Containers.ToList();

            Assert.Equal("Incident", form.Settings.EntityName);
            Assert.Equal(ContainerType.Component, component.ContainerType);
            // Each data point wraps one child: a form field in the first and a relationship in the
            // second.
            var field = (IFormField)points[0].Containers.Single();
            Assert.Equal(FieldType.Date, field.Settings.FieldType);

            var relationship = (IFormRelationship)points[1].Containers.Single();
            var filter = relationship.Settings.Lookup.Filters.Single();
            // The XML operator "Equal" maps to PredicateOperator.Equals.
            Assert.Equal(PredicateOperator.Equals, filter.Operator);
            // The filter value "true" becomes the boolean true. An empty application context is
            // enough because no variable is read.
            Assert.Equal(true, filter.Expression.Evaluate<object>(new ApplicationConfigurationContext()));
            Assert.NotNull(relationship.Settings.View);

            var action = (IFormAction)form.Containers.Single(c => c.ContainerType == ContainerType.Action);
            Assert.Equal(FormActionType.Submit, action.Settings.FormActionType);
            Assert.Equal("Submitted", action.Settings.Argument);
        }
    }
}
