/*
 * Maps an entity name to the matching tree lookup list fragment.
 */
using System;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Entities;
using Android.Support.V4.App;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public static class RelationshipFragmentUtilities
    {
        public static Fragment GetTreeLookupListFragmentByEntityName(string entityName)
        {
            Fragment fragment = null;

            if (!string.IsNullOrEmpty(entityName))
            {
                // The comparison ignores case, so "Location" also matches. Only "location" is
                // recognised; any other name, or a null or empty one, returns null.
                switch (entityName.ToLowerInvariant())
                {
                    case "location":
                        fragment = new LocationTreeLookupListFragment();
                        break;
                }
            }

            return fragment;
        }
    }
}
