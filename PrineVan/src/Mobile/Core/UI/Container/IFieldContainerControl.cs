namespace PrineVan.Mobile.Core.UI.Container
{
    /// <summary>
    /// The control of a form field: it provides a value and responds to changes of the values it depends on.
    /// </summary>
    public interface IFieldContainerControl : IValueProvider, IResponder
    {
    }
}
