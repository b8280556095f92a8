using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Actions.ActionSegments;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions
{
	/// <summary>
	/// Form action control model
	/// </summary>
	public abstract class FormActionControl : IContainerControl
	{
		/// <summary>
		/// The argument for the action
		/// </summary>
		public string ActionArgument { get; private set; }

		/// <summary>
		/// A category for the action
		/// </summary>
		public string ActionCategory { get; private set; }

        public ISubmitEntityController<RecordEntity> RecordController { get; protected set; }

        /// <summary>
        /// Segments run in insertion order after a successful job: configured segments first, then
        /// any added with AddActionsegment.
        /// </summary>
        private IList<IActionSegment> ActionSegments { get; set; } 

		protected virtual string RecordDetail
		{
			// Throws if the controller or its entity is null; subclasses override this to change
			// the logged detail.
			get { return string.Format("Record ID: {0}", RecordController.Entity.RecordId); }
		}


		public FormActionControl(ISubmitEntityController<RecordEntity> recordController, string action, string actionTitle, FormActionType actionType)
		{
			this.RecordController = recordController;
			this.ActionName = action;
			this.ActionType = actionType;
			this.ActionTitle = actionTitle;
			this.ActionSegments = new List<IActionSegment>();
		}

		/// <summary>
		/// Builds from configuration; without settings the action has the default type, no
		/// category, no argument and no segments.
		/// </summary>
		public FormActionControl(ISubmitEntityController<RecordEntity> recordController, IFormAction actionConfig, 
        	FormActionType defaultType)
		{
			this.RecordController = recordController;
			this.ActionName = actionConfig.Name;
			// Falls back to the action name when no title is configured, so the button label is
			// never null unless the name is.
			this.ActionTitle = actionConfig.Title != null ? actionConfig.Title.Evaluate() : ActionName;

			var settings = actionConfig.Settings;
			if (settings != null)
			{
				ActionType = settings.FormActionType;
				ActionCategory = settings.Category;
				ActionArgument = settings.Argument;

				// Segments are collected from all registered providers at construction time and
				// copied into a list, so providers registered later are not seen.
				ActionSegments = settings.GetActionSegments(recordController).ToList();
			}
			else
			{
				ActionType = defaultType;
				ActionSegments = new List<IActionSegment>();
			}
		}

		public void AddActionsegment(IActionSegment actionSegment)
		{
			ActionSegments.Add(actionSegment);
		}

		/// <summary>
		/// The name of the action
		/// </summary>
		public string ActionName { get; set; }

		/// <summary>
		/// The title of the action as it appears as a button label.
		/// </summary>
		public string ActionTitle { get; private set; }

		/// <summary>
		/// The action type
		/// </summary>
		public FormActionType ActionType { get; set; }

		/// <summary>
		/// Whenever the action is performed
		/// </summary>
		public async Task<bool> Perform()
		{
			// ConfigureAwait(false) means the segments may run off the UI thread, so a segment
			// that touches UI must marshal itself.
			var taskStatus = await PerformAsync().ConfigureAwait(false);

			if (taskStatus == true)
			{
				foreach (var actionSegment in ActionSegments)
				{
					try
					{
						actionSegment.Perform();
					}
					catch (Exception ex)
					{
						taskStatus = false;

						ApplicationUsage.RecordError(ex, "Perform action segment ", null);
					}
				}
			}

			return taskStatus;
		}

		protected void LogAction(string userAction, string detail, string description = null)
		{
			ApplicationUsage.Record(new ApplicationUsageEvent(ApplicationUsageEventType.Action, userAction, detail, description));
		}

		/// <summary>
		/// Performs the specialized action operation
		/// </summary>
		/// <returns></returns>
		private async Task<bool> PerformAsync()
		{
			bool returnStatus = false;

			try
			{
				returnStatus = await PerformJob().ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				returnStatus = false;
				ApplicationUsage.RecordError(ex, "Perform action ", ActionName);
			}

			return returnStatus;
		}

		/// <summary>
		/// Performs the specialized actions
		/// </summary>
		/// <returns></returns>
		protected abstract Task<bool> PerformJob();

		#region IContainerControl Implementation

		/// <summary>
		/// Returns the container configuration for this control.
		/// </summary>
		public IContainer ContainerConfig { get; private set; }

		public string ContainerName
		{
			get
			{
				return ContainerConfig == null ? string.Empty : ContainerConfig.Name;
			}
		}

		/// <summary>
		/// Gets the parent container if exists, otherwise returns null.
		/// </summary>
		IContainerControl IContainerControl.Parent
		{
			// Explicit interface property: it is set and read only through IContainerControl
			// references.
			get;
			set;
		}

		public bool Visible
		{
			get;
			private set;
		}

		public bool Editable
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets an enumerable collection of child containers
		/// </summary>
		public IEnumerable<IContainerControl> ChildContainerControls
		{
			get;
		}

		/// <summary>
		/// Configuration is not applied; Visible and Editable stay false unless a subclass sets
		/// them.
		/// </summary>
		public void ApplyConfiguration(IConfigurationContext configContext)
		{
			
		}

		/// <summary>
		/// Adds a child container to container control
		/// </summary>
		/// <param name="child"></param>
		public void AddChildControl(IContainerControl child)
		{
			//No impl
		}

		public void OnAddingChildrenComplete(IContainer config)
		{
			//No impl
		}

        public virtual IEnumerable<IConfigurationVariable> GetDependentFields()
        {
            return null;
        }

		#endregion

	}
}
