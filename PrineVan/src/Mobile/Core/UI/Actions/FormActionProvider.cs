using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Snapshot;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Actions.ActionSegments;
using PrineVan.Mobile.Core.UI.Actions.FormActionControls;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Core.UI.Actions
{
	/// <summary>
	/// The default implementation of a provider for CAFE form actions
	/// </summary>
	public class FormActionProvider : IActionProvider
	{
		private FormActionControl deleteAction;
		private FormActionControl saveAction;

		/// <summary>
		/// The record controller acting as the action controls acting as the context for
		/// which these actions occur.
		/// </summary>
		protected ISubmitEntityController<RecordEntity> RecordController { get; private set; }
		/// <summary>
		/// The source for generating a snapshot of the populated record
		/// </summary>
		protected IRecordSnapshotProvider SnapshotProvider { get; private set; }
		/// <summary>
		/// The configuration for the form in which we're providing actions.
		/// </summary>
		protected IForm FormConfig { get; private set; }

		#region [    DELETE ACTION    ]
		/// <summary>
		/// This form action that conventionally deletes the associated form.
		/// </summary>
		/// <remarks>
		/// After deleting, it redirects to the home screen.
		/// </remarks>
		protected FormActionControl DeleteAction
		{
			// Created once per provider and reused on every call, so the redirect segment is added
			// only once.
			get
			{
				if (deleteAction == null)
				{
					deleteAction = new DeleteActionControl(FormConfig, RecordController, "Delete", ApplicationStringProvider.GetString("Form_Action_Delete"), FormActionType.Delete);
					deleteAction.AddActionsegment(new RedirectToScreenActionSegment("Home"));
				}

				return deleteAction;
			}
		}

		#endregion

		#region [    SAVE ACTION    ]
		/// <summary>
		/// This form action that conventionally saves the associated form.
		/// </summary>
		protected FormActionControl SaveAction
		{
			get
			{
				// Also created lazily and shared; each form built by this provider gets the same
				// save control instance.
				if (saveAction == null)
				{
					saveAction = new SaveActionControl(RecordController, SnapshotProvider, "Save", ApplicationStringProvider.GetString("Form_Action_Save"), FormActionType.Save);
				}

				return saveAction;
			}
		}
		#endregion

		/// <summary>
		/// Creates a provider of the actions for the given form and record.
		/// </summary>
		/// <param name="formConfig">The current form as defined in the configuration.</param>
		/// <param name="recordController">The controller of the record the actions apply to.</param>
		/// <param name="snapshotProvider">The source for generating a snapshot of the record.</param>
		public FormActionProvider(IForm formConfig, ISubmitEntityController<RecordEntity> recordController, IRecordSnapshotProvider snapshotProvider)
		{
			this.RecordController = recordController;
			this.FormConfig = formConfig;
			this.SnapshotProvider = snapshotProvider;
		}

		/// <summary>
		/// Gets the set of actions for this form
		/// </summary>
		/// <param name="form">The form in which to retrieve the actions from</param>
		/// <returns>The constructed actions</returns>
		public IEnumerable<FormActionControl> GetActionsForForm(IFormContainerControl form)
		{
			// Any failure, including a null form, is logged and yields no buttons rather than
			// propagating.
			try
			{
				IEnumerable<FormActionControl> formActions = form.FormActions;
				// Count() enumerates the sequence, and BuildFormActions enumerates it again later,
				// so a lazy source runs twice.
				if (formActions == null || formActions.Count() == 0)
				{
					formActions = DefaultActions();
				}

				// The result is lazy: the draft check and property creation run when the caller
				// enumerates, after this try block has returned, so errors there are not caught
				// here.
				return BuildFormActions(formActions);
			}
			catch (Exception ex)
			{
				ApplicationUsage.RecordError(ex, "GetActionForForm", form.ContainerName);
			}

			return new FormActionControl[0];
		}

		private IEnumerable<FormActionControl> BuildFormActions(IEnumerable<FormActionControl> configuredActions)
		{
			//First check whether a delete action should be added. This occurs when the record is marked as in draft status.
			if (RecordController.Entity != null && !string.IsNullOrEmpty(RecordController.Entity.WorkflowEntityStateName) &&
				RecordController.Entity.WorkflowEntityStateName.Equals("Draft"))
			{
				yield return DeleteAction;
			}

			foreach (var action in configuredActions)
			{
				yield return action;
			}

			//Then add the save action.
			yield return SaveAction;
		}

		/// <summary>
		/// Gets the default actions assigned if one is not defined in the configuration
		/// </summary>
		/// <returns>The default set of actions</returns>
		private IEnumerable<FormActionControl> DefaultActions()
		{
			// Fallback when configuration defines no actions: submit with the dummy transition,
			// then log the uploaded status on the record and go to the history screen.
			SubmitActionControl action = new SubmitActionControl(RecordController, "submit", ApplicationStringProvider.GetString("Form_Action_Submit"), FormActionType.Submit);

			string log = ApplicationStringProvider.GetString("Record_Status_Uploaded");
			// The entity is captured now; if the controller later swaps its entity, the log still
			// targets this one.
			action.AddActionsegment(new LogMessageActionSegment(RecordController.Entity, log));
			action.AddActionsegment(new RedirectToScreenActionSegment("History"));

			return new FormActionControl[] { action };
		}


		/// <summary>
		/// Maps a configured action to its control by type; Finalize, Close, Submit and Transition
		/// all go through the workflow submit path.
		/// </summary>
		public FormActionControl GetAction(IFormAction formAction)
		{
			// Handle record status updates
			switch (formAction.Settings.FormActionType)
			{
				case FormActionType.Save:
					return new SaveActionControl(RecordController, SnapshotProvider, formAction);

				case FormActionType.Delete:
					return new DeleteActionControl(FormConfig, RecordController, formAction);

				case FormActionType.Finalize:
				case FormActionType.Close:
				case FormActionType.Submit:
				case FormActionType.Transition:
					return new SubmitActionControl(RecordController, formAction);

				// Unknown types get a control that only logs a warning and reports success, so its
				// segments still run.
				default:
					return new EmptyActionControl(RecordController, formAction);
			}
		}
	}

}
