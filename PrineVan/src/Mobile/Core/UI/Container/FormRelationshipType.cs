using System;

namespace PrineVan.Mobile.Core.UI.Container
{
    /// <summary>
    /// Bit flags. None is zero, and the other values combine.
    /// </summary>
    [Flags]
    public enum FormRelationshipType
    {
        None = 0,
        Lookup = 1,
        View = 2,
        Template = 4,

        // A template with a view, and a template alone (add another).
        TemplateView = Template | View,
        AddAnother = Template
    }
}
