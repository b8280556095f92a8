/*
 * Supplies a variable's value by name and binding, returning false when no value is found.
 */
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Platform.Configuration
{
    public interface IConfigurationContext
    {
        bool GetVariableValue<TValue>(string name, string binding, out TValue result);
    }
}
