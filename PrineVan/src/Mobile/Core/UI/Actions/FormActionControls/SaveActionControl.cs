/*
 * Save action that explicitly saves the record through an explicit-save provider built from the
 * record controller and snapshot provider, then shows a short confirmation toast when the save
 * succeeds. The job reports success even when the save fails, so configured segments run either
 * way.
 */
using System.Threading.Tasks;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Snapshot;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.UI.Prompt;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions.FormActionControls
{
    /// <summary>
    /// Save action. Explicitly saves the record and shows a confirmation toast when the save succeeds.
    /// </summary>
    public class SaveActionControl : FormActionControl
    {
        IRecordSnapshotProvider snapshotProvider;
        IExplicitSaveProvider recordExplicitSaveProvider;

        public SaveActionControl(ISubmitEntityController<RecordEntity> recordController, IRecordSnapshotProvider snapshotProvider, IFormAction actionConfig)
            : base(recordController, actionConfig, FormActionType.Save)
        {
            this.snapshotProvider = snapshotProvider;
            // Each control builds its own save provider, bound to the same controller and snapshot
            // source.
            this.recordExplicitSaveProvider = new RecordExplicitSaveProvider(recordController, snapshotProvider);
        }

		public SaveActionControl(ISubmitEntityController<RecordEntity> recordController, IRecordSnapshotProvider snapshotProvider, string action, string actionTitle, FormActionType actionType)
			: base(recordController, action, actionTitle, actionType)
		{
			this.snapshotProvider = snapshotProvider;
            this.recordExplicitSaveProvider = new RecordExplicitSaveProvider(recordController, snapshotProvider);
		}

		protected async override Task<bool> PerformJob()
        {
            if (recordExplicitSaveProvider.Save())
            {
                string msg = ApplicationStringProvider.DefaultProvider.GetString("Form_Save_Message");
                // The toast is displayed without awaiting, so the job finishes without waiting for
                // it to close.
                ApplicationFormPromptBuilder.Builder.BuildFormPrompt<string>(null, msg, null, PromptStyle.Toast).DisplayAsync();
            }
			return await Task.FromResult(true);
		}
	}
}
