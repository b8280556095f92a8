/*
 * Per-answer rule bound to one configured score: an answered Score question whose chosen score
 * equals ScoreId must have a finding. GetScoreValidationRequirements builds one instance for each
 * score that lists SCORE-REQUIRE-FINDING.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class ScoreAnswerRequireFindingValidationRequirement : IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.SCOREREQUIREFINDING;
            }
        }

        /// <summary>
        /// Fixed at construction; the private setter keeps subclasses from changing it.
        /// </summary>
        protected int ScoreId { get; private set; }

        public ScoreAnswerRequireFindingValidationRequirement(int scoreId)
        {
            ScoreId = scoreId;
        }

        public bool Validate(ChecklistQuestionInformation.AnswerInformation entity)
        {             
            // Example: ScoreId 2, an answered Score question with score 2 and no finding returns
            // false; an unanswered question or a null score returns true.
            if (entity.Answered && entity.QuestionType == ChecklistQuestionType.Score)
            { 
                if (entity.Answer.Score.HasValue)
                {
                    if (entity.Answer.Score.Value == ScoreId)
                    {
                        return entity.HasFinding;
                    }
                }
            }

            return true;
        }
    }
}
