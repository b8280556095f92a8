/*
 * Maps checklist options to and from JSON: whether bulk answering and weighting are allowed, the
 * labels for positive and negative responses, whether N/A is offered for yes/no and score
 * questions, and the available score choices.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Core.Data.Checklist
{
    [JsonObject]
    public class ChecklistSettings
    {
        /// <summary>
        /// One selectable score, with its id, display text, numeric value and a list of validation
        /// requirement codes.
        /// </summary>
        public class Score
        {
            [JsonProperty]
            public int ScoreID { get; set; }

            [JsonProperty]
            public string Text { get; set; }
            
            [JsonProperty]
            public double Value { get; set; }
            
            public IEnumerable<string> ValidationRequirementsCodes { get; set; }
        }

        [JsonProperty]
        public bool AllowBulkAnswer { get; set; }

        [JsonProperty]
        public bool AllowWeighting { get; set; }

        [JsonProperty]
        public string PositiveResponse { get; set; }

        [JsonProperty]
        public string NegativeResponse { get; set; }

        [JsonProperty]
        public bool IncludeNaForYesNo { get; set; }

        [JsonProperty]
        public bool IncludeNAForScore { get; set; }

        [JsonProperty]
        public IEnumerable<Score> Scores { get; set; }

        /// <summary>
        /// This property has no JsonProperty attribute, like its counterpart on Score.
        /// </summary>
        public IEnumerable<string> ValidationRequirementsCodes { get; set; }
    }
}
