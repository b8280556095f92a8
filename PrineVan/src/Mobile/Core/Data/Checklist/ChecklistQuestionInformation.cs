/*
 * Holds the result of one question walk: categories keyed by question id list the answerable
 * questions beneath them, and answers keyed by question id carry the answer and its state flags.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.Data.Checklist
{
    public class ChecklistQuestionInformation
    {
        public IDictionary<int, CategoryInformation> CategoriesInformation { get; private set; }
        public IDictionary<int, AnswerInformation> AnswersInformation { get; private set; }

        public ChecklistQuestionInformation()
        {
            CategoriesInformation = new Dictionary<int, CategoryInformation>();
            AnswersInformation = new Dictionary<int, AnswerInformation>();
        }

        public class CategoryInformation
        {
            public CategoryInformation()
            {
                QuestionIDs = new List<int>();
            }

            /// <summary>
            /// Holds ids of non-category questions at any depth below the category, because the
            /// provider flattens nested category lists into the parent's list.
            /// </summary>
            public List<int> QuestionIDs { get; private set; }
        }

        public class AnswerInformation
        {
            public int QuestionID { get; set; }
            public ChecklistQuestionType QuestionType { get; set; }

            public int? RelationshipID { get; set; }
            public bool Answered { get; set; }
            public ChecklistAnswer Answer { get; set; }

            public bool HasFinding { get; set; }
            public bool HasAction { get; set; }
            public bool HasDetails { get; set; }
            /// <summary>
            /// Null unless HasDetails is true; the provider then copies the relationship's Valid
            /// flag into it.
            /// </summary>
            public bool? HasValidDetails { get; set; }

            /// <summary>
            /// Copied from the Dirty flag of the relationship the answer came from.
            /// </summary>
            public bool Dirty { get; set; }
        }
    }
}
