/*
 * Helpers that read forms, form states and workflow details from the application configuration. A
 * form's states come from its semicolon-separated StateNames, with a lone Draft state when
 * settings or names are missing, and form selection and default-state choice build on that list.
 * Workflow titles, status labels and module checks go through WorkflowProvider.Current, so a
 * provider must already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Core.Configuration
{
	public static class ApplicationConfigurationUtilities
	{
		public static IEnumerable<IForm> GetAddNewForms(this IApplicationConfiguration config)
		{
			// With any workflow present, only forms whose states include Draft in any casing can
			// start a new record; without workflows every form is offered.
			if (config.Workflows != null && config.Workflows.Any())
			{
				return config.Forms
				             .Where(f => f.Settings.GetStates().Contains("Draft", StringComparer.CurrentCultureIgnoreCase));
			}

			return config.Forms;
		}

		public static string GetDefaultState(this IFormSettings formSettings, string defaultStateName = null)
		{
			return formSettings.GetStates().GetDefaultState(defaultStateName);
		}

		public static IEnumerable<string> GetStates(this IFormSettings formSettings)
		{
			if (formSettings == null ||
			    formSettings.StateNames == null)
			{
				return new[] { "Draft" };
			}

			// Example: "Draft;;Open;" gives Draft and Open, since empty entries are dropped;
			// spaces around names are kept.
			return formSettings.StateNames.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public static string GetWorkflowTitleString(string workflowEntityName, bool plural = false)
		{
			var workflowEntity = WorkflowProvider.Current.GetWorkflowEntity(workflowEntityName);

			if (workflowEntity == null)
			{
				return null;
			}
		
			if (plural)
			{
				return workflowEntity.TitlePlural;
			}

			return workflowEntity.Title;
		}

		public static string GetWorkflowStatusString(string workflowEntityName, string workflowEntityStateName)
		{
			if (string.IsNullOrEmpty(workflowEntityStateName))
			{
				// A blank state reads as the localized draft label rather than being looked up.
				return ApplicationStringProvider.GetString("Record_Status_Draft");
			}

			var workflowEntity = WorkflowProvider.Current.GetWorkflowEntity(workflowEntityName);
			var workflowState = workflowEntity == null ? null : workflowEntity.States.FirstOrDefault(s => workflowEntityStateName.Equals(s.Name, StringComparison.CurrentCultureIgnoreCase));

			if (workflowState == null)
			{
				// An unknown entity or an unknown state shows the raw state name.
				return workflowEntityStateName;
			}

			if (!string.IsNullOrEmpty(workflowState.Title))
			{
				return workflowState.Title;
			}

			return workflowState.Name;
		}

		public static bool HasModule(ApplicationModules module)
		{
			var workflows = WorkflowProvider.Current.GetWorkflowEntities();
			string tableName = null;

			switch (module)
			{
				case ApplicationModules.Incident:
					tableName = "incident";
					break;

				case ApplicationModules.Audit:
					tableName = "audit";
					break;

				case ApplicationModules.Task:
					tableName = "task";
					break;
			}

			// Only Incident, Audit and Task map to tables; any other module reports false.
			if (tableName == null)
			{
				return false;
			}

			return workflows.Any(w => w.Model != null &&
				tableName.Equals(w.Model.TableName, StringComparison.CurrentCultureIgnoreCase));
		}

		public static IForm GetForm(this IApplicationConfiguration config, string workflowEntityName, string workflowEntityStateName)
		{
			if (config == null ||
				config.Forms == null)
			{
				return null;
			}

			// The entity name must match exactly, case included, while the state matches in any
			// casing; the first matching form in configuration order wins.
			return config.Forms
				.Where(f =>
					f.Settings.EntityName == workflowEntityName && 
					f.Settings.GetStates().Contains(workflowEntityStateName, StringComparer.CurrentCultureIgnoreCase))
				.FirstOrDefault();
		}

		/// <summary>
		/// Depth-first search: a container whose setting is true is returned before its children
		/// are visited, children are searched in order, and false, null or missing settings let the
		/// search go on.
		/// </summary>
		public static IContainer GetContainerWithBooleanSetting(this IContainer container, string setting)
		{
			if (container != null)
			{
				bool? booleanSetting;
				var containerSettings = container.GetSettings<IContainerSettings>();

				// Am I the setting?
				if (containerSettings != null && 
					containerSettings.TryGetBooleanSettings(setting, out booleanSetting) && 
					booleanSetting.HasValue &&
					booleanSetting.Value)
				{
					return container;
				}

				if (container.Containers != null)
				{
					// Am I a parent of the setting?
					foreach (var c in container.Containers)
					{
						var foundContainer = GetContainerWithBooleanSetting(c, setting);

						if (foundContainer != null)
						{
							return foundContainer;
						}
					}
				}
			}

			return null;
		}

		internal static string GetDefaultState(this IEnumerable<string> stateNames, string defaultStateName = null)
		{
			var defaultState = defaultStateName ?? "Draft";

			// Example: states Open and Closed with no default requested lack Draft, so Open is
			// returned; an empty list still returns Draft, and a match returns the requested name
			// as given, not the list's casing.
			if (!stateNames.Contains(defaultState, StringComparer.CurrentCultureIgnoreCase))
			{
				if (!stateNames.Any())
				{
					return defaultState;
				}

				return stateNames.ElementAtOrDefault(0);
			}

			return defaultState;
		}
	}
}
