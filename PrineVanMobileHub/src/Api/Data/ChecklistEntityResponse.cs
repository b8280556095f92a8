/*
 * Carries a checklist as read from hub JSON: free-form attribute and setting maps plus a question
 * tree. Each question holds its own settings and child questions of the same type, so the tree can
 * nest to any depth.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Data.Checklist;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Api.Data
{
    /// <summary>
    /// A checklist with its attributes, settings and question tree.
    /// </summary>
    [JsonObject]
    public class ChecklistEntityResponse
    {
        [JsonProperty]
        public IDictionary<string, object> Attributes { get; set; }

        [JsonProperty]
        public IDictionary<string, object> Settings { get; set; }

        /// <summary>
        /// Root level of the question tree.
        /// </summary>
        [JsonProperty]
        public IEnumerable<ChecklistQuestionResponse> Questions { get; set; }

        /// <summary>
        /// A question with its child questions.
        /// </summary>
        [JsonObject]
        public class ChecklistQuestionResponse
        {
            [JsonProperty]
            public int QuestionID { get; set; }

            [JsonProperty]
            public string Question { get; set; }

            [JsonProperty]
            public string HelpText { get; set; }

            [JsonProperty]
            public string Reference { get; set; }

            [JsonProperty]
            public ChecklistQuestionType QuestionType { get; set; }

            [JsonProperty]
            public IDictionary<string, object> Settings { get; set; }

            /// <summary>
            /// Children of this question, of the same type; a question whose JSON has no such list
            /// gets null here, so code that walks the tree has to allow for null as well as empty
            /// lists.
            /// </summary>
            [JsonProperty]
            public IEnumerable<ChecklistQuestionResponse> Questions { get; set; }
        }
    }
}
