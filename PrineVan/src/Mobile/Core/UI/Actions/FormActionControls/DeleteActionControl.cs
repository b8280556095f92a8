/*
 * Delete action for a form: it asks a yes/no question naming the form and, only on Yes, deletes
 * the record through the controller and logs a user event. The job returns true only when the user
 * confirmed and the delete succeeded, which gates the base class's follow-up segments.
 */
using System;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.UI.Prompt;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions.FormActionControls
{
    public class DeleteActionControl : FormActionControl
    {
        protected IForm FormConfig { get; private set; }

        public DeleteActionControl(IForm form, ISubmitEntityController<RecordEntity> recordController, IFormAction actionConfig)
            : base(recordController, actionConfig, FormActionType.Delete)
        {
            FormConfig = form;
        }

		public DeleteActionControl(IForm form, ISubmitEntityController<RecordEntity> recordController, string action, string actionTitle, FormActionType actionType)
			: base(recordController, action, actionTitle, actionType)
		{
			
			FormConfig = form;
		}
       
        protected async override Task<bool> PerformJob()
        {
            // Localized format string whose {0} receives the form title; the title stays empty
            // when the form or its title is missing.
            string message = ApplicationStringProvider.GetString("Form_DeleteAction_Message_Format");
            
            // Captured before the prompt and delete so the logged event uses this same entity.
            RecordEntity recordEntity = RecordController.Entity;
            
            string title = string.Empty;
            if (FormConfig != null && FormConfig.Title != null)
            {
                title = FormConfig.Title.Evaluate();
            }
            
            string msg = string.Format(message, title);

            FormPromptBuilderBase promptBuilder = ApplicationFormPromptBuilder.Builder;
            PromptResult response = await promptBuilder.WaitForPromptInputAsync<string>(msg, null, PromptType.YesNo);


            // Any other prompt result returns false without deleting.
            if (response == PromptResult.Yes)
            {
                if (DeleteRecord())
                {
                    UserActions.RecordRecordEvent("Draft Record Deleted", recordEntity);

                    return true;
                }
            }

            return false;
        }

        private bool DeleteRecord()
        {
            try
            {
                // Exceptions from the delete are recorded with the record id and turned into
                // false, so a failed delete reads the same as a refused one.
                return RecordController.Delete();
            }
            catch(Exception ex)
            {
                ApplicationUsage.RecordError(ex, "DeleteActionControl", RecordController.Entity.RecordId.ToString());
            }
            
            return false;

        }
    }
}
