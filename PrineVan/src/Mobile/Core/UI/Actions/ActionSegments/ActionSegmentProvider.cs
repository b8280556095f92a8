/*
 * Builds action segments from a form action's text settings, lazily yielding up to three in fixed
 * order: redirect to a screen, reload the controller's record to a tab, then log a message against
 * that record.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
	public class ActionSegmentProvider : IActionSegmentProvider
	{
		public IEnumerable<IActionSegment> GetActionSegments(IFormActionSettings settings, ISubmitEntityController<Storage.Orm.Entity.RecordEntity> recordController)
		{
			string value;
			if (settings.TryGetTextSetting(ContainerSpecificSettings.ACTION_EXIT_TO_VIEW, out value))
			{
				yield return new RedirectToScreenActionSegment(value);
			}
			if (settings.TryGetTextSetting(ContainerSpecificSettings.ACTION_RELOAD_TO_TAB, out value))
			{
				// Reads recordController.Entity only when this setting exists and enumeration
				// reaches this point.
				yield return new ReloadToTabActionSegment(recordController.Entity, value);
			}
			if (settings.TryGetTextSetting(ContainerSpecificSettings.ACTION_LOG_MESSAGE, out value))
			{
				yield return new LogMessageActionSegment(recordController.Entity, value);
			}
		}
	}
}
