
using Newtonsoft.Json;

using System;

namespace PrineVan.Mobile.Hub.Api.Data {

    /// <summary>
    ///  A log entry from the client.
    /// </summary>
    [JsonObject]
    public class LogEntry : IApiData {

        /// <summary>
        ///  Gets or sets the severity.
        /// </summary>
        /// <value>The severity.</value>
        [JsonProperty]
        public string Severity { get; set; }

        /// <summary>
        ///  Gets or sets the event date.
        /// </summary>
        /// <value>The event date.</value>
        [JsonProperty]
        public DateTime EventDate { get; set; }

        /// <summary>
        ///  Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        [JsonProperty]
        public string Title { get; set; }

        /// <summary>
        ///  Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty]
        public string Description { get; set; }
    }
}
