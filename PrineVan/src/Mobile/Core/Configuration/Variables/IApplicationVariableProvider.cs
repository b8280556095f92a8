/*
 * Resolves a variable binding string to a value of the requested type.
 */
namespace PrineVan.Mobile.Core.Configuration.Variables
{
    using System;

    public interface IApplicationVariableProvider
    {
        TValue GetValue<TValue>(String binding);
    }
}
