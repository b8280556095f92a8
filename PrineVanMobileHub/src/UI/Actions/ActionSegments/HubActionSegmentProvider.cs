/*
 * Supplies the hub's form action segments, adding a checklist version update for the record being
 * submitted when the form's settings ask for it.
 */
using System;
using System.Collections.Generic;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Actions.ActionSegments;
using PrineVan.Mobile.Core.UI.Container.Setting;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Core.Configuration.Models;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Hub.UI.Actions.ActionSegments
{
    public class HubActionSegmentProvider : IActionSegmentProvider
    {
        public IEnumerable<IActionSegment> GetActionSegments(IFormActionSettings settings, ISubmitEntityController<RecordEntity> recordController)
        {
            Boolean? updateChecklistVersion;
            // The setting must exist, be non-null and be true, or nothing is yielded. Because this
            // is an iterator, the settings are read only when the result is enumerated.
            if (settings.TryGetBooleanSettings("UpdateChecklistVersion", out updateChecklistVersion) && updateChecklistVersion.HasValue && updateChecklistVersion.Value)
            {
                yield return new UpdateChecklistVersionActionSegment(recordController.Entity);
            }
        }
    }
}
