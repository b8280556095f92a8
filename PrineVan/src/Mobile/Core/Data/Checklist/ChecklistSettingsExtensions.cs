/*
 * Turns the validation codes in ChecklistSettings into requirement objects: checklist-wide ones
 * for a whole ChecklistQuestionInformation, and per-answer ones grouped by question type, Yes/No,
 * Score and Text. Each method is a lazy iterator, so nothing, not even the null checks, runs until
 * the result is enumerated, and every enumeration builds new requirement objects. Codes are
 * matched by exact string equality against ValidationRequirements; codes a method does not handle
 * are skipped, and a code listed twice yields two requirements. Null settings or a null code list
 * give an empty sequence.
 */
namespace PrineVan.Mobile.Core.Data.Checklist
{
    using Checklist.Validation;

    using System.Collections.Generic;

    public static class ChecklistSettingsExtensions
    {
        /// <summary>
        /// Checklist-level requirements only. ALL-QUESTION-REQUIRE-ANSWER maps here to
        /// AllQuestionsRequireAnswerValidationRequirement, which checks every answer at once.
        /// Example: codes [ALL-QUESTION-REQUIRE-ANSWER, NEGATIVE-ANSWER-REQUIRE-ACTION] yield only
        /// the first, because the second is a per-answer code.
        /// </summary>
        public static IEnumerable<IValidationRequirement<ChecklistQuestionInformation>> GetChecklistValidationRequirements(this ChecklistSettings settings)
        {
            if (settings == null || settings.ValidationRequirementsCodes == null)
                yield break;

            foreach (var validationCode in settings.ValidationRequirementsCodes)
            {
                switch (validationCode)
                {
                    case ValidationRequirements.ALLCORRECTIVEACTIONCLOSED:
                        yield return new AllCorrectiveActionsClosedValidationRequirement();
                        break;
                    case ValidationRequirements.ALLQUESTIONREQUIREANSWER:
                        yield return new AllQuestionsRequireAnswerValidationRequirement();
                        break;
                    case ValidationRequirements.RECOMMENDATIONREQUIREACTIONRESPONSE:
                        yield return new RecommentationRequireActionValidationRequirement();
                        break;
                    case ValidationRequirements.NEGATIVEANSWERREQUIRED:
                        yield return new OneQuestionAnsweredNegativeValidationRequirement();
                        break;
                    case ValidationRequirements.POSITIVEANSWERREQUIRED:
                        yield return new OneQuestionAnsweredPositiveValidationRequirement();
                        break;
                }
            }
        }

        /// <summary>
        /// Per-answer requirements for Yes/No questions. includeChecklistLevelRequirements adds
        /// QuestionAnsweredValidationRequirement for the all-answers code, so answers can be
        /// checked one at a time instead of through the checklist-wide requirement; by default that
        /// code is left out.
        /// </summary>
        public static IEnumerable<IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>> GetYesNoValidationRequirements(this ChecklistSettings settings, bool includeChecklistLevelRequirements = false)
        {
            if (settings == null || settings.ValidationRequirementsCodes == null)
                yield break;

            foreach (var validationCode in settings.ValidationRequirementsCodes)
            {
                switch (validationCode)
                {
                    case ValidationRequirements.ALLQUESTIONREQUIREANSWER:
                        if (includeChecklistLevelRequirements)
                        {
                            yield return new QuestionAnsweredValidationRequirement();
                        }
                        break;
                    case ValidationRequirements.NEGATIVEANSWERREQUIREACTION:
                        yield return new NegativeAnswerRequireActionValidationRequirement();
                        break;
                    case ValidationRequirements.NEGATIVEANSWERREQUIREFINDING:
                        yield return new NegativeAnswerRequireFindingValidationRequirement();
                        break;
                    case ValidationRequirements.NEGATIVEANSWERREQUIRERECOMMENDATION:
                        yield return new NegativeAnswerRequireRecommendationValidationRequirement();
                        break;
                    case ValidationRequirements.POSITIVEANSWERREQUIREACTION:
                        yield return new PositiveAnswerRequireActionValidationRequirement();
                        break;
                }
            }
        }

        /// <summary>
        /// Score requirements come from two places: the settings-wide list, read only for the
        /// all-answers code and only when the flag is set, and each score's own list, bound to that
        /// score's ScoreID. Unlike the other methods, a null settings-wide list does not end the
        /// sequence, because the scores may still carry codes.
        /// </summary>
        public static IEnumerable<IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>> GetScoreValidationRequirements(this ChecklistSettings settings, bool includeChecklistLevelRequirements = false)
        {
            if (settings != null)
            {
                if (includeChecklistLevelRequirements)
                {
                    if (settings.ValidationRequirementsCodes != null)
                    {
                        foreach (var validationCode in settings.ValidationRequirementsCodes)
                        {
                            if (validationCode == ValidationRequirements.ALLQUESTIONREQUIREANSWER)
                            {
                                yield return new QuestionAnsweredValidationRequirement();
                            }
                        }
                    }
                }

                if (settings.Scores != null)
                {
                    // Output follows the order of settings.Scores. Example: score 3 with
                    // [SCORE-REQUIRE-ACTION, SCORE-REQUIRE-FINDING] and score 5 with
                    // [SCORE-REQUIRE-FINDING] yield action(3), finding(3), finding(5); null scores
                    // and null code lists are skipped.
                    foreach (var score in settings.Scores)
                    {
                        if (score != null && score.ValidationRequirementsCodes != null)
                        {
                            foreach (var validationCode in score.ValidationRequirementsCodes)
                            {
                                switch (validationCode)
                                {
                                    case ValidationRequirements.SCOREREQUIREACTION:
                                        yield return new ScoreAnswerRequireActionValidationRequirement(score.ScoreID);
                                        break;
                                    case ValidationRequirements.SCOREREQUIREFINDING:
                                        yield return new ScoreAnswerRequireFindingValidationRequirement(score.ScoreID);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Text questions have no per-answer codes of their own; the only possible result is
        /// QuestionAnsweredValidationRequirement, and only when includeChecklistLevelRequirements
        /// is true, so the default call yields nothing.
        /// </summary>
        public static IEnumerable<IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>> GetTextValidationRequirements(this ChecklistSettings settings, bool includeChecklistLevelRequirements = false)
        {
            if (settings == null || settings.ValidationRequirementsCodes == null)
                yield break;

            foreach (var validationCode in settings.ValidationRequirementsCodes)
            {
                switch (validationCode)
                {
                    case ValidationRequirements.ALLQUESTIONREQUIREANSWER:
                        if (includeChecklistLevelRequirements)
                        {
                            yield return new QuestionAnsweredValidationRequirement();
                        }
                        break;
                }
            }
        }
    }
}
