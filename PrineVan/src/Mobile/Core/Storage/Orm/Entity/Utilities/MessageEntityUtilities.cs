using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm.Entity;


namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    /// <summary>
    /// Utility class for building messages that are to be transmitted
    /// </summary>
    public static class MessageEntityUtilities
    {
        #region Constants
        /// <summary>
        /// Template string for help message title
        /// </summary>
        private static string HelpMessageTitleFormat = "Mobile {0} Request from {1} at {2}";


        /// <summary>
        /// Template string for help message body
        /// </summary>
        private static string HelpMessageBodyFormat = "\r\nSubject:\r\n{0}\r\nMessage:\r\n{1}\r\n\r\nPartnerID: {2}\r\nUsername: {3}\r\nDevice: {4}\r\nPlatform Version: {5}\r\nApp Version: {6}\r\nConfiguration Date: {7} (UTC)\r\nDate Message Created: {8} (UTC)";
        #endregion


        /// <summary>
        /// Creates a new help message
        /// </summary>
        /// <param name="username"> Supplies the username </param>
        /// <param name="partnerId"> Supplies the partner ID </param>
        /// <param name="applicationProperties"> Supplies the application properties </param>
        /// <param name="configDate"> Supplies the configuration date </param>
        /// <param name="category"> Supplies help message category </param>
        /// <param name="message"> Supplies the message body </param>
        /// <returns> The new help message, ready to be sent </returns>
        public static MessageEntity CreateHelpMesssage(string username, string partnerId, IPropertyProvider applicationProperties, System.DateTime? configDate, string category, string message)
        {
            // The category is reused as the subject line.
            return CreateHelpMesssage(username, partnerId, applicationProperties, configDate, category, category, message);
        }


        /// <summary>
        /// Creates a new help message
        /// </summary>
        /// <param name="username"> Supplies the username </param>
        /// <param name="partnerId"> Supplies the partner ID </param>
        /// <param name="applicationProperties"> Supplies the application properties </param>
        /// <param name="configDate"> Supplies the configuration date </param>
        /// <param name="category"> Supplies help message category </param>
        /// <param name="subject"> Supplies the subject line of the user's message </param>
        /// <param name="body"> Supplies the body of the user's message </param>
        /// <returns> The new help message, ready to be sent </returns>
        public static MessageEntity CreateHelpMesssage(string username, string partnerId, IPropertyProvider applicationProperties, System.DateTime? configDate, string category, string subject, string body)
        {
            var message = new MessageEntity();

            // The message is created before this check, but it is discarded when the properties
            // are null.
            if (applicationProperties == null)
            {
                throw new System.ArgumentNullException("applicationProperties");
            }

            // The property values are inserted as returned, with no check for missing values.
            var deviceString = applicationProperties.GetTextValue("DeviceModel");
            var deviceVersion = applicationProperties.GetTextValue("DeviceVersion");
            var appVersion = applicationProperties.GetTextValue("ApplicationVersion");

            message.Category = category;
            // Placeholders {0}–{2} receive the category, username and partner id, in that order.
            message.Title = string.Format(HelpMessageTitleFormat, category, username, partnerId);
            // Arguments follow the body template's {0}–{8} order. A null configDate formats as an
            // empty string.
            message.Body = string.Format(
                    HelpMessageBodyFormat,
                    subject,
                    body,
                    partnerId,
                    username,
                    deviceString,
                    deviceVersion,
                    appVersion,
                    configDate,
                    System.DateTime.Now.ToUniversalTime()
                );

            return message;
        }
    }
}
