/*
 * Marker for properties only; Inherited lets it also apply to overriding properties.
 */
using System;

namespace PrineVan.Platform.Configuration.Attributes
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class InternationalizableAttribute : Attribute
    {
    }
}
