/*
 * Runtime context of the app: settings, properties and sync information, with the same Validate,
 * Invalidate and Invalidated trio as IApplicationConfiguration.
 */
namespace PrineVan.Mobile.Core.Context
{
    using PrineVan.Mobile.Core.Context.SyncInformation;
    using System;

    using PrineVan.Mobile.Core.Setting;

    public interface IApplicationContext
    {
        ISettingProvider Settings { get; }

        IPropertyProvider Properties { get; }

        ISyncInformation SyncInformation { get; }

        bool Validate();

        void Invalidate();

        event EventHandler Invalidated;
    }
}
