/*
 * Submit action: it asks the record controller to submit the entity along a named workflow
 * transition, then logs either a validation failure or the move from the captured original state
 * to the new one. The job returns the controller's result, so follow-up segments run only after a
 * successful submit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.Configuration.Workflow;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Workflows;

namespace PrineVan.Mobile.Core.UI.Actions.FormActionControls
{
	/// <summary>
	/// Class to Set the workflow status to Submit, and call the Upload to attempt to upload the record.
	/// </summary>
	public class SubmitActionControl : FormActionControl
	{
		private string Transition;

		public SubmitActionControl(ISubmitEntityController<RecordEntity> recordController, IFormAction actionConfig)
            : base(recordController, actionConfig, FormActionType.Submit)
        {
			// Reads Settings.Argument directly, so this constructor requires the action's settings
			// to be present.
			Transition = actionConfig.Settings.Argument;

            RecordController = recordController;
    

        }

        public SubmitActionControl(ISubmitEntityController<RecordEntity> recordController, string action, string actionTitle, FormActionType actionType)
			:base(recordController, action, actionTitle, actionType)
        {
            // Actions built in code, such as the default submit action, pass this fixed transition
            // name.
            Transition = "Dummy";
        }

		protected override async Task<bool> PerformJob()
		{
            RecordEntity recordEntity = RecordController.Entity;
		    // Captured before submitting because the submit can change the entity's state name.
		    string originalStatus = recordEntity.WorkflowEntityStateName;

            var status = RecordController.SubmitEntity(true, Transition);
            if(status == false )
            {
                UserActions.RecordRecordEvent("Record Submission Validation Failed", recordEntity);
            }
            else
            {
				UserActions.RecordRecordTransitionEvent(recordEntity.WorkflowEntityName, originalStatus, recordEntity.WorkflowEntityStateName, recordEntity.UniqueIdentifier);
            }


            return await Task.FromResult(status);
			
		}

        private string GetTransitionStatus(string workflowEntity, string toTransition)
        {
            IWorkflowEntity entity = WorkflowProvider.Current.GetWorkflowEntity(workflowEntity);
        
            if (entity != null)
            {
                // The match ignores case under the current culture; for example, 'submitted'
                // matches a state named 'Submitted', whose Title is returned if set and otherwise
                // its Name, while an unmatched name is returned unchanged.
                IWorkflowState state = entity.States.FirstOrDefault(s => toTransition.Equals(s.Name, StringComparison.CurrentCultureIgnoreCase));

                if (state != null)
                {
                    if (!string.IsNullOrEmpty(state.Title))
                    {
                        return state.Title;
                    }
                    return state.Name;
                }


            }
            return toTransition;
        }
	}
}
