/*
 * Per-answer rule bound to one configured score: an answered Score question whose chosen score
 * equals ScoreId must have an action. GetScoreValidationRequirements builds one instance for each
 * score that lists SCORE-REQUIRE-ACTION.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public class ScoreAnswerRequireActionValidationRequirement : IValidationRequirement<ChecklistQuestionInformation.AnswerInformation>
    {
        public string Code
        {
            get
            {
                return ValidationRequirements.SCOREREQUIREACTION;
            }
        }

        protected int ScoreId { get; private set; }

        public ScoreAnswerRequireActionValidationRequirement(int scoreId)
        {
            ScoreId = scoreId;
        }

        public bool Validate(ChecklistQuestionInformation.AnswerInformation entity)
        {             
            // Unanswered, non-Score and score-less answers pass. Example: ScoreId 4, answer score
            // 4 and no action returns false; answer score 5 returns true.
            if (entity.Answered && entity.QuestionType == ChecklistQuestionType.Score)
            { 
                if (entity.Answer.Score.HasValue)
                {
                    if (entity.Answer.Score.Value == ScoreId)
                    {
                        return entity.HasAction;
                    }
                }
            }

            return true;
        }
    }
}
