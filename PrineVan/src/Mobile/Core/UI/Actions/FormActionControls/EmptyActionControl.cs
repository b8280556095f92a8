/*
 * Fallback action for unrecognized action types: it performs no work, logs a warning each time it
 * runs, and reports success so any configured segments still run.
 */
using System;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions.FormActionControls
{
	public class EmptyActionControl : FormActionControl
	{
		/// <summary>
		/// Defaults to the Transition type when the action has no settings.
		/// </summary>
		public EmptyActionControl(ISubmitEntityController<RecordEntity> recordController, IFormAction actionConfig)
            : base(recordController, actionConfig, FormActionType.Transition)
        {
        }

		protected async override Task<bool> PerformJob()
		{
			ApplicationUsage.Warn("Action", "Empty Action Control was called", null);
			return await Task.FromResult(true);
		}
	}
}
