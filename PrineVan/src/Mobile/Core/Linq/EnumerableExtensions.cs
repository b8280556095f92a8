using System.Collections.Generic;
using System.Linq;

namespace PrineVan.Mobile.Core.Linq
{
    /// <summary>
    /// Extensions on sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// True when the sequence is not null and has at least one element.
        /// </summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }
    }
}
