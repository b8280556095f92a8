/*
 * Maps a checklist question onto the SQLite table "question", stores its question types as
 * integers and links questions into a tree through root and parent ids.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Attributes;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
    [ConfigurationModel("Question")]
    [Table("question")]
    public sealed class QuestionEntity : EntityBase, IChecklistQuestion
    {
        [PrimaryKey]
        public int QuestionId { get; set; }

        [ConfigurationRelationship("Question")]
        public int RootQuestionId { get; set; }

        /// <summary>
        /// Null for a question that has no parent; the index speeds lookups by parent.
        /// </summary>
        [ConfigurationRelationship("Question"), Indexed]
        public int? ParentQuestionId { get; set; }

        public string QuestionText { get; set; }

        public string HelpText { get; set; }

        public string Reference { get; set; }

        /// <summary>
        /// The stored form of QuestionType; setting either property updates this column.
        /// </summary>
        public int QuestionTypeInt { get; set; }

        public int BulkAnswerQuestionTypeInt { get; set; }

        [Indexed]
        public int ListOrder { get; set; }

        /// <summary>
        /// SQLite ignores this property, which is backed by QuestionTypeInt. The cast does not
        /// check its value, so a stored number with no matching enum member comes back unchanged.
        /// </summary>
        [Ignore]
        public ChecklistQuestionType QuestionType
        {
            get
            {
                return (ChecklistQuestionType) QuestionTypeInt;
            }

            set
            {
                QuestionTypeInt = (int) value;
            }
        }

        [Ignore]
        public ChecklistQuestionType BulkAnswerQuestionType
        {
            get
            {
                return (ChecklistQuestionType) BulkAnswerQuestionTypeInt;
            }

            set
            {
                BulkAnswerQuestionTypeInt = (int) value;
            }
        }
    }
}
