/*
 * Builds a ChecklistQuestionInformation for one question by walking the question list downward
 * from it. Answers are loaded once in the constructor from the relationship entities and keyed by
 * question id. Every non-category question reached gets an AnswerInformation, and every category
 * gets a flat list of the answerable ids beneath it. GetInformationForQuestion and
 * GetCategoryInformationForQuestion call each other and fill one shared info object. Dispose nulls
 * both collections, so GetInformation must not be called after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

namespace PrineVan.Mobile.Core.Data.Checklist
{
    public class ChecklistQuestionInformationProvider : IDisposable
    {
        protected IEnumerable<IChecklistQuestion> Questions { get; private set; }
        protected IDictionary<int, Tuple<ChecklistAnswer, RelationshipEntity>> Answers { get; private set; }


        public ChecklistQuestionInformationProvider(IEnumerable<IChecklistQuestion> questions, IEnumerable<RelationshipEntity> answerRelationships)
        {
            Questions = questions;
            Answers = answerRelationships.GetChecklistAnswersFromRelationships();
        }

        
        public ChecklistQuestionInformation GetInformation(int questionId)
        {
            // Returns null when no question has this id; if several share the id, the first in
            // list order is used.
            var question = Questions.FirstOrDefault(q => q.QuestionId == questionId);
            if (question == null)
            {
                return null;                
            }

            var info = new ChecklistQuestionInformation();
            GetInformationForQuestion(info, question);
            return info;
        }

        private void GetInformationForQuestion(ChecklistQuestionInformation info, IChecklistQuestion question)
        {
            if (question.QuestionType == ChecklistQuestionType.Category)
            {
                // Dictionary.Add throws an ArgumentException if the same question id is reached
                // twice in one walk.
                info.CategoriesInformation.Add(question.QuestionId, GetCategoryInformationForQuestion(info, question));
            }
            else
            {
                info.AnswersInformation.Add(question.QuestionId, GetAnswerInformationForQuestion(info, question));
            }
        }

        private ChecklistQuestionInformation.CategoryInformation GetCategoryInformationForQuestion(ChecklistQuestionInformation info, IChecklistQuestion question)
        {
            var categoryInfo = new ChecklistQuestionInformation.CategoryInformation();
            // Children are the questions whose ParentQuestionId matches this id, visited in the
            // order of Questions; each category rescans the whole list.
            foreach (var childQuestion in Questions.Where(q => q.ParentQuestionId == question.QuestionId))
            {
                // The child is processed first, so a child category's entry already exists when it
                // is read below. Example: category 1 holds category 2 (questions 5 and 6) and
                // question 7, so category 2 lists [5,6] and category 1 lists [5,6,7].
                GetInformationForQuestion(info, childQuestion);
                if (childQuestion.QuestionType == ChecklistQuestionType.Category)
                {
                    var catInfo = info.CategoriesInformation[childQuestion.QuestionId];
                    categoryInfo.QuestionIDs.AddRange(catInfo.QuestionIDs);
                }
                else
                {
                    categoryInfo.QuestionIDs.Add(childQuestion.QuestionId);
                }    
            }
            return categoryInfo;
        }

        private ChecklistQuestionInformation.AnswerInformation GetAnswerInformationForQuestion(ChecklistQuestionInformation info, IChecklistQuestion question)
        {
            var answerInfo = new ChecklistQuestionInformation.AnswerInformation();
            answerInfo.QuestionID = question.QuestionId;
            answerInfo.QuestionType = question.QuestionType;
            // Without a stored answer, only the id and type are set; Answered stays false and
            // HasValidDetails stays null.
            if (Answers != null &&
                Answers.ContainsKey(question.QuestionId))
            {
                var answer = Answers[question.QuestionId].Item1;
                var ansRelationship = Answers[question.QuestionId].Item2;
                answerInfo.Answer = answer;
                answerInfo.Answered = answer.IsAnswered();
                answerInfo.RelationshipID = ansRelationship.RelationshipId;
                answerInfo.Dirty = ansRelationship.Dirty;
                var parentType = EntityParentUtilities.GetParentType<RelationshipEntity>();
                answerInfo.HasAction = answerInfo.HasActionViaRelationship();
                answerInfo.HasFinding = answerInfo.HasFindingViaRelationship();
                // An action or a finding counts as details, so the separate details check runs
                // only when neither is present.
                if (answerInfo.HasAction || answerInfo.HasFinding)
                {
                    answerInfo.HasDetails = true;
                }
                else
                {
                        
                    answerInfo.HasDetails = answerInfo.HasDetailsViaRelationship();
                }
                if (answerInfo.HasDetails)
                {
                    // HasValidDetails stays null when there are no details, which keeps "no
                    // details" apart from "invalid details".
                    answerInfo.HasValidDetails = ansRelationship.Valid;
                }
            }
            return answerInfo;
        }


        public void Dispose()
        {
            Questions = null;
            Answers = null;
        }
    }
}
