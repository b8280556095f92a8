/*
 * Something that can respond, with an OnResponded event for listeners.
 */
using System;

namespace PrineVan.Mobile.Core.UI.Container
{
    public interface IResponder
    {
        void Respond();

        event EventHandler OnResponded;
    }
}
