/*
 * Keeps an ordered list of announcements and picks the one to show. Registration rejects null
 * announcements, announcements with empty keys and duplicate keys. TryGetLatestAnnouncement walks
 * the list in registration order and returns the first announcement whose IsNew is true.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.I18n;
using System.Resources;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Droid.Application.Announcements
{
    public class AndroidAnnouncementProvider : IAndroidAnnouncementProvider
    {
        protected IList<IAndroidAnnouncement> Announcements { get; private set; }

        public AndroidAnnouncementProvider()
        {
            Announcements = new List<IAndroidAnnouncement>();

            RegisterDefaultAnnouncements();
        }

        /// <summary>
        /// Returns the first new announcement in registration order, not the most recently added
        /// one. IsNew is evaluated item by item, so validity checks after the first match never
        /// run.
        /// </summary>
        public bool TryGetLatestAnnouncement(IApplicationContext context, out IAndroidAnnouncement announcement)
        {
            if (Announcements != null && Announcements.Any())
            {
                foreach (var a in Announcements)
                {
                    if (a.IsNew(context))
                    {
                        announcement = a;
                        return true;
                    }
                }
            }

            announcement = null;
            return false;
        }

        protected void RegisterDefaultAnnouncements()
        {
            // The message text is resolved once, at registration. The repository count runs on
            // each IsNew check while the item is unread. It makes the announcement valid only
            // while at least one active attachment has a FilePath but no FilePathType and no
            // SyncId.
            RegisterAnnouncement(new AndroidAnnouncement("LegacyAttachment", null, ApplicationStringProvider.GetString("Announcement_Android_LegacyAttachment"), () => Repository.GetCount<AttachmentEntity>(new EntityPredicateExpression<AttachmentEntity>(a => a.FilePath != null && a.FilePathType == null && a.SyncId == null && a.Active == true)) > 0));
        }

        protected bool RegisterAnnouncement(IAndroidAnnouncement announcement)
        {
            // Keys must be unique, so registering a second announcement with an existing key
            // returns false and leaves the first in place.
            if (announcement == null || string.IsNullOrEmpty(announcement.Key) || Announcements.Any(a => a.Key == announcement.Key))
                return false;

            Announcements.Add(announcement);
            return true;
        }
    }
}
