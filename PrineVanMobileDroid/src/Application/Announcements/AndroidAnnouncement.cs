/*
 * Describes a one-time announcement identified by Key, shown as a snackbar. Whether it has been
 * seen is stored as a boolean setting named from the key. IsNew reports an announcement only when
 * that setting is not true and the announcement's validity check passes. Pressing Ok in
 * DisplayAnnouncement writes the setting, which stops IsNew from reporting it again.
 */
using System;
using Android.Content;
using Android.Preferences;
using Android.Views;
using Android.Support.Design.Widget;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.I18n;
using Android.Widget;
using static Android.Views.View;

namespace PrineVan.Mobile.Droid.Application.Announcements
{
    public class AndroidAnnouncement : IAndroidAnnouncement
    {
        /// <summary>
        /// For Key "LegacyAttachment" this formats to the setting name
        /// "AndroidAnnouncement_Viewed_LegacyAttachment".
        /// </summary>
        private const string ANDROIDANNOUNCEMENT_SETTING_FORMATSTRING = "AndroidAnnouncement_Viewed_{0}";

        public string Key { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public Func<bool> ValidFunction { get; private set; }

        public AndroidAnnouncement(string key, string title, string message = null)
        {
            Key = key;
            Title = title;
            Message = message;
            // With no condition given, the announcement counts as valid whenever it is unread.
            ValidFunction = () => { return true; };
        }

        public AndroidAnnouncement(string key, string title, string message, Func<bool> func)
        {
            Key = key;
            Title = title;
            Message = message;
            ValidFunction = func;
        }

        /// <summary>
        /// A null context yields false.
        /// </summary>
        public bool IsNew(IApplicationContext context)
        {
            if (context != null)
            {
                bool read;
                // A missing setting, an unreadable one, or a stored false all count as unread.
                // Only a stored true suppresses the validity check.
                if (!(context.Settings.TryGetBooleanValue(string.Format(ANDROIDANNOUNCEMENT_SETTING_FORMATSTRING, Key), out read) && read))
                {
                    return ValidFunction();
                }
            }
            return false;
        }

        /// <summary>
        /// The snackbar stays until dismissed. Only the Ok action records the announcement as
        /// viewed, so dismissing it any other way leaves it new for the next IsNew call.
        /// </summary>
        public void DisplayAnnouncement(IApplicationContext appContext, View view)
        {
            Snackbar
                .Make(view, Message, Snackbar.LengthIndefinite)
                .SetAction(Resource.String.CommonActions_Ok, (a) =>
                {
                    appContext.Settings.SetBooleanValue(string.Format(ANDROIDANNOUNCEMENT_SETTING_FORMATSTRING, Key), true);
                })
            .Show();
        }
    }
}
