using System;

namespace PrineVan.Mobile.Core.DependencyInjection
{
    /// <summary>
    /// Marks the constructor a dependency container uses to build the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class InjectConstructorAttribute : Attribute
    {
    }
}
