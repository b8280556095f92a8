/*
 * A variable an expression reads: its name, expected value type and binding.
 */
using System;

namespace PrineVan.Platform.Configuration
{
    public interface IConfigurationVariable 
    {
        string Name { get; }
        Type ValueType { get; }
        string Binding { get; }
    }
}
