/*
 * Lookup adapter over items of T that carries the relationship lookup, a replaceable configuration
 * context and an equality comparer, and reports which given items exist.
 */
using System.Collections.Generic;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
    public interface ILookupAdapter<T> : IAdapter<T>
    {
        IEqualityComparer<T> EqualityComparer { get; }
        IFormRelationshipLookup Lookup { get; }
        IConfigurationContext ConfigurationContext { get; }
        void UpdateConfigurationContext(IConfigurationContext configContext);
        bool Exists(IEnumerable<T> items, out IEnumerable<T> existingItems);
    }
}
