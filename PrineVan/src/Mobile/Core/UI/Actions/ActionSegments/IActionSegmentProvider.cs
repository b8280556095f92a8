/*
 * Builds the steps of a form action from its settings and from the controller of the record that
 * the action works on.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
    public interface IActionSegmentProvider
    {
        /// <summary>
        /// Returns a sequence, so a caller can Perform each segment in turn.
        /// </summary>
        IEnumerable<IActionSegment> GetActionSegments(IFormActionSettings settings,
            ISubmitEntityController<RecordEntity> recordController);
    }
}
