/*
 * Provides the unit lookup adapter. Its own members are a fixed key and a comparer created on
 * first use, so loading, binding and display conversion come from its base classes.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Hub.Configuration.Forms;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
    /// <summary>
    /// Unit lookup that displays the entities themselves and matches units through
    /// UnitEqualityComparer.
    /// </summary>
    public class UnitAdapter : EntityLookupAdapter<UnitEntity>
    {
        /// <summary>
        /// AdapterKey returns this constant, so callers can compare against Key without holding an
        /// adapter instance.
        /// </summary>
        public const string Key = "UnitAdapter";
        public override string AdapterKey { get { return Key; } }
        /// <summary>
        /// Created on first use and reused after that.
        /// </summary>
        private IEqualityComparer<UnitEntity> equalityComparer;
        /// <summary>
        /// LookupAdapter's Exists passes this comparer to Intersect, so it decides which loaded
        /// units count as matches.
        /// </summary>
        public override IEqualityComparer<UnitEntity> EqualityComparer
        {
            get
            {
                if ((equalityComparer == null))
                    equalityComparer = new UnitEqualityComparer();

                return equalityComparer;
            }
        }

        /// <summary>
        /// Passes every argument straight through; the LookupAdapter constructor starts with an
        /// empty item list until the first DataBind.
        /// </summary>
        public UnitAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext) : base(context, lookup, configContext) { }
    }
}
