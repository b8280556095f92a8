/*
 * Offers a ValidationTriggered event and shows a valid or an invalid state.
 */
using System;

namespace PrineVan.Mobile.Core.UI.Validation
{
    public interface ITriggerValidation
    {
        event EventHandler ValidationTriggered;
        void DisplayTrigger(bool isValid);
    }
}
