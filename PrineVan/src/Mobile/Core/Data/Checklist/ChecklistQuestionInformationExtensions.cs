/*
 * Derives per-category progress figures and validity from a ChecklistQuestionInformation, whose
 * CategoriesInformation maps a category id to its leaf QuestionIDs and whose AnswersInformation
 * values each carry a QuestionID. Progress counting keeps the answers whose QuestionID is in the
 * category's list and then applies a predicate chosen by the filter. GetChecklistProgressString
 * joins that count with the leaf total and a localized filter label. Validation makes the same
 * category-to-answer selection and runs each answer through the requirement lists that the
 * settings supply for its question type, then checks its details flag. Nothing is cached, so every
 * call rescans all answers and reflects their current state.
 */
using System.Linq;
using PrineVan.Mobile.Core.Data.Checklist.Validation;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

namespace PrineVan.Mobile.Core.Data.Checklist
{
    public static class ChecklistQuestionInformationExtensions
    {
        #region Progress
        /// <summary>
        /// Number of leaf questions under a category; 0 for a missing info or a non-category id.
        /// </summary>
        public static int GetChildQuestionCount(this ChecklistQuestionInformation info, int questionId)
        {
            // A question id that is not a category key, such as a leaf question, is treated like a
            // missing info.
            if (info == null || !info.CategoriesInformation.ContainsKey(questionId))
            {
                return 0;
            }
            // The total counts every listed id whether or not an answer exists for it, so a fresh
            // category of five leaves reads as 0 of 5.
            return info.CategoriesInformation[questionId].QuestionIDs.Count;
        }

        /// <summary>
        /// Counts the category's leaf answers that match the filter, e.g. 3 answered of 5 leaves
        /// gives 3 for All.
        /// </summary>
        public static int GetAnswerProgressCount(this ChecklistQuestionInformation info, int questionId, ChecklistSettings settings, ChecklistQuestionFilters filter = ChecklistQuestionFilters.All)
        {
            if (info == null || !info.CategoriesInformation.ContainsKey(questionId))
            {
                return 0;
            }
            // Only answers whose QuestionID appears in this list contribute, so answers belonging
            // to other categories are ignored.
            var relaventQuestions = info.CategoriesInformation[questionId].QuestionIDs;
            switch (filter)
            {
                case ChecklistQuestionFilters.All:
                    // Counts anything marked Answered, whatever its question type or value.
                    return info.AnswersInformation.Values.Count(a =>
                        relaventQuestions.Contains(a.QuestionID) &&
                        a.Answered
                    );
                // Counts answer entries not marked Answered; leaf ids with no answer entry at all
                // are not counted here.
                case ChecklistQuestionFilters.Unanswer:
                    return info.AnswersInformation.Values.Count(a =>
                        relaventQuestions.Contains(a.QuestionID) &&
                        !a.Answered
                    );
                // Counts only answers stored as No (0); Other and Yes are excluded.
                case ChecklistQuestionFilters.NegativeAnswer:
                    return info.AnswersInformation.Values.Count(a =>
                        relaventQuestions.Contains(a.QuestionID) &&
                        a.Answer != null &&
                        a.Answer.YesNoOther != null &&
                        a.Answer.YesNoOther == System.Convert.ToInt32(ChecklistAnswer.YesNoAnswer.No)
                    );
                // The same count for answers stored as Yes (1) and as Other (-1, not applicable).
                case ChecklistQuestionFilters.Yes:
                case ChecklistQuestionFilters.NotApplicable:
                    // NotApplicable is an alias of Other, so the NotApplicable filter compares
                    // against -1 and the Yes filter compares against 1.
                    var yesNoOther = System.Convert.ToInt32(filter == ChecklistQuestionFilters.Yes ? ChecklistAnswer.YesNoAnswer.Yes : ChecklistAnswer.YesNoAnswer.NotApplicable);
                    return info.AnswersInformation.Values.Count(a =>
                        relaventQuestions.Contains(a.QuestionID) &&
                        a.Answer != null &&
                        a.Answer.YesNoOther == yesNoOther
                    );
                // Counts answered questions that need an action under the settings but have none
                // yet.
                case ChecklistQuestionFilters.RequireActions:
                    // Answer must be non-null and Answered before RequiresAction is consulted, so
                    // unanswered questions never count as needing an action.
                    return info.AnswersInformation.Values.Count(a =>
                        relaventQuestions.Contains(a.QuestionID) &&
                        a.Answer != null &&
                        a.Answered &&
                        !a.HasAction &&
                        a.RequiresAction(settings)
                    );
                // Counts questions with an action due before today (overdue), or due today or
                // later (due).
                case ChecklistQuestionFilters.OverdueActions:
                case ChecklistQuestionFilters.PendingDueActions:
                    // The filter itself is passed on, so the split between overdue and pending is
                    // decided inside HasActionDueViaRelationship, and Answer is not null-checked
                    // here.
                    return info.AnswersInformation.Values.Count(a =>
                        relaventQuestions.Contains(a.QuestionID) &&
                        a.HasActionDueViaRelationship(filter)
                    );
                // Mirrors the RequireActions case with findings in place of actions: answered, no
                // finding yet, and RequireFinding true under the settings.
                case ChecklistQuestionFilters.RequireFindings:
                    return info.AnswersInformation.Values.Count(a =>
                        relaventQuestions.Contains(a.QuestionID) &&
                        a.Answer != null &&
                        a.Answered &&
                        !a.HasFinding &&
                        a.RequireFinding(settings)
                    );
                // A filter without a case yields 0, so its progress string reads as 0 over the
                // category total.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// With a null info or an unknown source both counts are 0, giving "0/0 " followed by the
        /// label.
        /// </summary>
        public static string GetChecklistProgressString(this ChecklistQuestionInformation info, int source, ChecklistSettings checklistSettings, ChecklistQuestionFilters filter = ChecklistQuestionFilters.All)
        {
            // Produces "answered/total label", e.g. "3/5 " followed by the filter's localized
            // text.
            return $"{info.GetAnswerProgressCount(source, checklistSettings, filter)}/{info.GetChildQuestionCount(source)} {filter.GetChecklistProgressFilterString()}";
        }

        public static string GetChecklistProgressFilterString(this ChecklistQuestionFilters filter)
        {
            // Each listed filter maps to a localization key; Yes and NotApplicable have no case
            // here and fall through to the null below.
            switch(filter)
            {
                case ChecklistQuestionFilters.All:
                    return ApplicationStringProvider.GetString("Form_Checklist_Category_Progress_All");
                case ChecklistQuestionFilters.Unanswer:
                    return ApplicationStringProvider.GetString("Form_Checklist_Category_Progress_Unanswered");
                case ChecklistQuestionFilters.NegativeAnswer:
                    return ApplicationStringProvider.GetString("Form_Checklist_Category_Progress_NegativeAnswers");
                case ChecklistQuestionFilters.RequireActions:
                    return ApplicationStringProvider.GetString("Form_Checklist_Category_Progress_RequireActions");
                case ChecklistQuestionFilters.RequireFindings:
                    return ApplicationStringProvider.GetString("Form_Checklist_Category_Progress_RequireFindings");
                case ChecklistQuestionFilters.OverdueActions:
                    return ApplicationStringProvider.GetString("Form_Checklist_Category_Progress_OverdueActions");
                case ChecklistQuestionFilters.PendingDueActions:
                    return ApplicationStringProvider.GetString("Form_Checklist_Category_Progress_PendingDueActions");
            }
            // An unlisted filter gives null, which then shows as empty text in the progress
            // string.
            return null;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Fails on the first invalid answer, checking each answer with checklist-level rules.
        /// </summary>
        public static bool Validate(this ChecklistQuestionInformation.CategoryInformation categoryInfo, ChecklistQuestionInformation checklistQuestionInfomation, ChecklistSettings settings)
        {
            // The answers are selected the same way as in GetAnswerProgressCount, by membership of
            // their QuestionID in the category's list.
            foreach (var answerInfo in checklistQuestionInfomation.AnswersInformation.Values.Where(a => categoryInfo.QuestionIDs.Contains(a.QuestionID)))
            {
                // Passing true asks the settings for the checklist-level requirement set rather
                // than the one chosen by false, which is the default when a single answer is
                // validated alone.
                if (!answerInfo.Validate(settings, true))
                {
                    return false;
                }
            }
            // A category with no matching answers, including an empty one, passes.
            return true;
        }
        /// <summary>
        /// Type-specific rules are checked first; then any details present must not be marked
        /// invalid. Unknown types skip straight to the details check.
        /// </summary>
        public static bool Validate(this ChecklistQuestionInformation.AnswerInformation answerInfo, ChecklistSettings settings, bool performChecklistLevelValidation = false)
        {
            // Only the requirement list matching the answer's own type is applied, and the first
            // requirement that fails ends the method before the details check is reached.
            switch (answerInfo.QuestionType)
            {
                case ChecklistQuestionType.YesNo:
                    // The settings decide which requirements apply, so an empty list lets a YesNo
                    // answer pass straight to the details check.
                    var yesNoRequirements = settings.GetYesNoValidationRequirements(performChecklistLevelValidation);
                    foreach (var validationRequirement in yesNoRequirements)
                    {
                        if (!validationRequirement.Validate(answerInfo))
                        {
                            return false;
                        }
                    }
                    break;

                case ChecklistQuestionType.Score:
                    // Same pattern as YesNo, using the requirement list the settings give for
                    // Score questions.
                    var scoreRequirements = settings.GetScoreValidationRequirements(performChecklistLevelValidation);
                    foreach (var validationRequirement in scoreRequirements)
                    {
                        if (!validationRequirement.Validate(answerInfo))
                        {
                            return false;
                        }
                    }
                    break;

                case ChecklistQuestionType.Text:
                    // Same pattern again, using the requirement list the settings give for Text
                    // questions.
                    var textRequirements = settings.GetTextValidationRequirements(performChecklistLevelValidation);
                    foreach (var validationRequirement in textRequirements)
                    {
                        if (!validationRequirement.Validate(answerInfo))
                        {
                            return false;
                        }
                    }
                    break;

                default:
                    // for non question types or unrecognized question types, 
                    // does not validate
                    break;
            }
            // Answers without details skip the details check entirely, whatever HasValidDetails
            // holds.
            if (answerInfo.HasDetails)
            {
                // Null means the validity is unknown and is not treated as a failure.
                if (answerInfo.HasValidDetails != null && !(bool)(answerInfo.HasValidDetails))
                {
                    return false;
                }
            }
            // Reached only when no type requirement failed and the details were not explicitly
            // marked invalid.
            return true;
        }
        #endregion
    }
}
