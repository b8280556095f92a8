/*
 * Central access point to the running application's services: usage monitor, context,
 * configuration, storage, settings, properties, messaging, attachments, strings and the service
 * scheduler, plus status checks. Settings and Properties appear both here and on
 * IApplicationContext.
 */
namespace PrineVan.Mobile.Core
{
    using PrineVan.Mobile.Core.Attachment;
    using PrineVan.Mobile.Core.Configuration;
    using PrineVan.Mobile.Core.Context;
    using PrineVan.Mobile.Core.I18n;
    using PrineVan.Mobile.Core.Messaging;
    using PrineVan.Mobile.Core.Configuration.Variables;

    using PrineVan.Mobile.Core.Setting;
    using PrineVan.Mobile.Core.Storage;
    using PrineVan.Mobile.Core.Service;
    using PrineVan.Mobile.Core.Usage;

    public interface IApplication
    {
        IApplicationUsageMonitor Monitor { get; }

        IApplicationContext Context { get; }

        IApplicationConfiguration Configuration { get; }

        IApplicationStorageProvider StorageProvider { get; }

        IApplicationStorage Storage { get; }

        ISettingProvider Settings { get; }

        IPropertyProvider Properties { get; }

        IMessageSender MessageSender { get; }

        IAttachmentProvider AttachmentProvider { get; }

        IStringProvider StringProvider { get; }

        IServiceScheduler ServiceScheduler { get; }

        /// <summary>
        /// Lock, Unlock and IsLocked go together; IsRunning, IsReady and IsConnected are separate
        /// status checks.
        /// </summary>
        void Lock();

        void Unlock();

        bool IsRunning();

        bool IsReady();

        bool IsLocked();

        bool IsConnected();
    }
}
