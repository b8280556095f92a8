
using Newtonsoft.Json;

using System;

namespace PrineVan.Mobile.Hub.Api.Data {
    /// <summary>
    ///  A statistic that should be tracked for analytics.
    /// </summary>
    [JsonObject]
    public class StatisticEntry : IApiData {

        /// <summary>
        ///  Gets or sets the event date.
        /// </summary>
        /// <value>The event date.</value>
        [JsonProperty]
        public DateTime EventDate { get; set; }

        /// <summary>
        ///  Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the context.
        /// </summary>
        /// <value>The context.</value>
        [JsonProperty]
        public string Context { get; set; }
    }
}
