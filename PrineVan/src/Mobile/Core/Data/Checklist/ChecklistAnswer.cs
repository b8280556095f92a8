/*
 * Holds one serialized answer to a checklist question: the question id, a nullable yes/no/other
 * code, an optional score and free text, plus a method that copies the answer.
 */
using Newtonsoft.Json;

namespace PrineVan.Mobile.Core.Data.Checklist
{
    [JsonObject]
    public class ChecklistAnswer
    {
        public enum YesNoAnswer
        {
            Other = -1,
            Yes = 1,
            No = 0,
            /// <summary>
            /// NotApplicable is an alias of Other, so both equal -1 and cannot be told apart by
            /// value.
            /// </summary>
            NotApplicable = Other,
        }
        [JsonProperty]
        public int QuestionId { get; set;} 

        [JsonProperty]
        public int? YesNoOther { get; set; }

        [JsonProperty]
        public int? Score { get; set; }

        [JsonProperty]
        public string Text { get; set; }

        public ChecklistAnswer Clone(bool cloneQuestionId = true)
        {
            return new ChecklistAnswer
                {
                    QuestionId = cloneQuestionId ? QuestionId : -1,
                    YesNoOther = YesNoOther,
                    Score = Score,
                    Text = Text
                };
        }
    }
}
