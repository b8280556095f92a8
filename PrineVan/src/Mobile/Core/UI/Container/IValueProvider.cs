/*
 * A container control holding one value under a key: it exposes ValueChanged, validates, reads and
 * writes the value by type, and reads expression values by binding.
 */
using System;

namespace PrineVan.Mobile.Core.UI.Container
{
    public interface IValueProvider : IContainerControl, ITitleProvider, IDateProvider
    {
        string ValueKey { get; }


        event EventHandler ValueChanged;


        bool Validate();


        TFieldType GetValue<TFieldType>();

        TVariableType GetExpressionValue<TVariableType>(string binding);

        void SetValue<TFieldType>(TFieldType value);
    }
}
