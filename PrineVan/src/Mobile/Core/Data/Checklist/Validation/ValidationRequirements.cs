/*
 * Codes used in checklist settings and returned by each requirement's Code;
 * ChecklistSettingsExtensions matches them by exact, case-sensitive comparison, so a changed value
 * stops matching settings that use the old text. ALL-QUESTION-REQUIRE-ANSWER is the Code of two
 * classes, one checklist-wide, one per answer.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public static class ValidationRequirements
    {
        public const string ALLQUESTIONREQUIREANSWER = "ALL-QUESTION-REQUIRE-ANSWER";

        public const string ALLCORRECTIVEACTIONCLOSED = "ALL-CORRECTIVEACTION-CLOSED";

        public const string RECOMMENDATIONREQUIREACTIONRESPONSE = "RECOMMENDATION-REQUIRE-ACTION-RESPONSE";

        public const string NEGATIVEANSWERREQUIREACTION = "NEGATIVE-ANSWER-REQUIRE-ACTION";

        public const string NEGATIVEANSWERREQUIRED = "NEGATIVE-ANSWER-REQUIRED";

        public const string NEGATIVEANSWERREQUIREFINDING = "NEGATIVE-ANSWER-REQUIRE-FINDING";

        public const string NEGATIVEANSWERREQUIRERECOMMENDATION = "NEGATIVE-ANSWER-REQUIRE-RECOMMENDATION";

        public const string POSITIVEANSWERREQUIREACTION = "POSITIVE-ANSWER-REQUIRE-ACTION";

        public const string POSITIVEANSWERREQUIRED = "POSITIVE-ANSWER-REQUIRED";

        /// <summary>
        /// These two are read from each score's own code list, not from the checklist-wide one.
        /// </summary>
        public const string SCOREREQUIREFINDING = "SCORE-REQUIRE-FINDING";
        public const string SCOREREQUIREACTION = "SCORE-REQUIRE-ACTION";
    }
}
