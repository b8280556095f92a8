/*
 * Flags naming the three data dictionaries, which can be combined: for example, Data | SyncData is
 * 5, and All is 7.
 */
using System;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    [Flags]
    public enum DataTarget
    {
        Data = 1,
        EditData = 2,
        SyncData = 4,

        All = Data | EditData | SyncData
    }
}
