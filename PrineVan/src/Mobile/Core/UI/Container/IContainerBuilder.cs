/*
 * Builds a control for each kind of form configuration item: components, data points, summaries,
 * fields, forms, user interfaces, relationships, actions and anything else.
 */
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Container
{
    public interface IContainerBuilder
    {
        IContainerControl BuildComponent(IContainer component);

        IContainerControl BuildDataPoint(IContainer datapoint);

        IContainerControl BuildSummary(IContainer container);

        /// <summary>
        /// Only fields and forms come back as narrower control types; every other method returns
        /// IContainerControl.
        /// </summary>
        IFieldContainerControl BuildField(IFormField field);

        IFormContainerControl BuildForm(IForm form);

        IContainerControl BuildUserInterface(IContainer ui);

        IContainerControl BuildRelationship(IFormRelationship relationship);

        IContainerControl BuildFormAction(IFormAction action);

        IContainerControl BuildOther(IContainer other);
    }
}
