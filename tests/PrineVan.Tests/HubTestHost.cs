/*
 * Gives the hub tests a shared setup: models and workflows read once from the XML constants into
 * static lists and served through provider singletons. Each instance adds a SQLite database in a
 * unique temp file, which becomes the static Repository context. The constructor refuses to run
 * unless those singletons are the current providers, and Dispose closes the database before
 * deleting its file. Application is a DispatchProxy that answers a few members and returns
 * defaults for the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PrineVan.Core.Configuration.Providers;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration.Models;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.SQLite;
using PrineVan.Mobile.Hub.Configuration.Models.Providers;
using PrineVan.Platform.Configuration.Models;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Tests
{
    /// <summary>
    /// What the hub tests share: storage on a temp file, the configuration the app would have
    /// loaded (models and workflows from XML through the hub's providers) and a stand-in host application.
    /// </summary>
    public sealed class HubTestHost : IDisposable
    {
        public const string ModelsXml = @"<Models>
  <Model Name=""Incident"" TableName=""incident""><ModelField Name=""Title"" FieldType=""Text"" ColumnName=""Title""/>
    <ModelRelationship Name=""ReportedBy"" Model=""Person"" StorageType=""Column"" ColumnName=""ReportedBy""/></Model>
  <Model Name=""List Item"" TableName=""listitem""><ModelField Name=""Active"" FieldType=""Bit"" ColumnName=""Active""/></Model>
  <Model Name=""Person"" TableName=""person""><ModelField Name=""Id"" FieldType=""Guid"" ColumnName=""PersonId""/></Model>
</Models>";

        public const string WorkflowsXml = @"<Workflows>
  <WorkflowEntity Name=""Incident"" Model=""Incident"" Title=""Incident"">
    <EntityState Name=""Draft""><StateTransition To=""Submitted""/></EntityState>
    <EntityState Name=""Submitted""><Relationship Name=""Witness"" Method=""Template"" Maximum=""1""/></EntityState>
    <EntityState Name=""Closed""/>
  </WorkflowEntity>
</Workflows>";

        /// <summary>
        /// Serves the static Loaded list, so every caller gets the same model objects.
        /// </summary>
        private sealed class Models : ModelProvider
        {
            public static readonly Models Instance = new Models();
            public override IEnumerable<IModel> GetModels() { return Loaded; }
        }

        private sealed class Workflows : WorkflowProvider
        {
            public static readonly Workflows Instance = new Workflows();
            public override IEnumerable<IWorkflowEntity> GetWorkflowEntities() { return LoadedWorkflows; }
            /// <summary>
            /// Returns null for an unknown workflow name.
            /// </summary>
            public override IWorkflowEntity GetWorkflowEntity(string name) { return LoadedWorkflows.FirstOrDefault(w => w.Name == name); }
        }

        /// <summary>
        /// Parsed once per process. The workflows XML refers to the Incident model by name.
        /// </summary>
        private static readonly List<IModel> Loaded = new XmlConfigurationModelProvider().GetModels(ModelsXml).ToList();
        private static readonly List<IWorkflowEntity> LoadedWorkflows = new XmlConfigurationWorkflowProvider().GetWorkflows(WorkflowsXml).ToList();

        /// <summary>
        /// Stand-in for the host application: ready, unlocked, with a context and empty settings.
        /// </summary>
        public class Host : DispatchProxy
        {
            /// <summary>
            /// Dispatches on the reflected member name. Property getters arrive as get_ names,
            /// while IsReady is matched as a method. get_Context returns a new proxy of this same
            /// class, so calls on the context go through this switch too. Other members return the
            /// default of a value type (false, 0), and null for reference types and void.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "IsReady": return true;
                    case "get_Context": return Create<IApplicationContext, Host>();
                    case "get_Settings": return EmptySettingProvider.Instance;
                    default: return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
                }
            }
        }

        /// <summary>
        /// A new GUID per instance keeps each test's database file separate.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly SQLiteApplicationStorage storage;

        public HubTestHost()
        {
            // Throws if ModelProvider.Current or WorkflowProvider.Current is another object,
            // because the code under test would then read configuration other than the XML above.
            if (Models.Instance != ModelProvider.Current || Workflows.Instance != WorkflowProvider.Current)
                throw new InvalidOperationException("Another model or workflow provider came first.");
            storage = new SQLiteApplicationStorage(path, "k", EmptySettingProvider.Instance);
            // Repository.Context is static, so every repository call uses the database of the most
            // recently constructed host.
            Repository.Context = storage;
            Application = DispatchProxy.Create<IApplication, Host>();
        }

        public IApplication Application { get; private set; }

        public void Dispose()
        {
            // The storage is disposed first, so the file is no longer held open when it is
            // deleted.
            storage.Dispose();
            File.Delete(path);
        }
    }
}
