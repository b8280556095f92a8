/*
 * Turns a checklist entity response from the data service into stored records for the checklist
 * given to the constructor. TryParseResponse folds the response's Attributes and Settings
 * dictionaries into one ChecklistSettings object. It then walks the question tree through the
 * recursive ParseQuestionResponses, saving one QuestionEntity per question. Only if every question
 * save succeeds are the settings serialized to JSON and saved as a ChecklistSettingsEntity keyed
 * by the checklist ID. Validation requirement codes may arrive in either dictionary and are merged
 * into one list.
 */
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Hub.Orm.Entities;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineVan.Mobile.Hub.Api.Data.Parser {

    /// <summary>
    ///  A response parser for checklist entity responses from the data service.
    /// </summary>
    public class ChecklistEntityResponseParser : IResponseParser<ChecklistEntityResponse> {
        /// <summary>
        /// Keys looked up in the response's Attributes dictionary; the switch matches them by
        /// exact, case-sensitive string equality.
        /// </summary>
        private const string ATTRIBUTE_ALLOWBULKANSWER = "AllowBulkAnswer";
        private const string ATTRIBUTE_ALLOWWEIGHTING = "AllowWeighting";
        private const string ATTRIBUTE_DEFAULTANSWER = "DefaultAnswer";
        private const string ATTRIBUTE_EXCLUDESCORE = "Exclude SCORE";
        private const string ATTRIBUTE_EXCLUDETEXT = "Exclude TEXT";
        private const string ATTRIBUTE_EXCLUDEYESNO = "Exclude YES-NO";
        private const string ATTRIBUTE_HASCHECKLISTFLAG = "HasChecklistFlag";

        /// <summary>
        /// Keys looked up in the response's Settings dictionary and, for the bulk answer type, in
        /// each question's own Settings; the three type values map to ChecklistQuestionType
        /// members.
        /// </summary>
        private const string SETTING_POSITIVERESPONSE = "PositiveResponse";
        private const string SETTING_NEGATIVERESPONSE = "NegativeResponse";
        private const string SETTING_INCLUDENA_YES_NO = "IncludeNA-YES-NO";
        private const string SETTING_INCLUDENA_SCORE = "IncludeNA-SCORE";
        private const string SETTING_ALLOWBULKANSWER = "AllowBulkAnswer";
        private const string SETTING_BULKANSWERQUESTIONTYPE = "BulkAnswerQuestionType";
        private const string SETTING_BULKANSWERQUESTIONTYPE_YES_NO = "YES-NO";
        private const string SETTING_BULKANSWERQUESTIONTYPE_SCORE = "SCORE";
        private const string SETTING_BULKANSWERQUESTIONTYPE_TEXT = "TEXT";
        private const string SETTING_SCORE = "Score";
        private const string SETTING_SCORE_LISTOPTIONID = "ScoreID";
        private const string SETTING_SCORE_LISTOPTION = "Text";
        private const string SETTING_SCORE_VALUE = "Value";
        private const string SETTING_SCORE_ATTRIBUTES = "Attributes";

        /// <summary>
        /// Accepted as a key in both Attributes and Settings, so codes can come from either place.
        /// </summary>
        private const string VALIDATIONREQUIREMENT = "Validation requirement";

        /// <summary>Gets the ChecklistEntity to layer property changes against</summary>
        protected ChecklistEntity Checklist { get; private set; }

        /// <summary>
        ///  Initializes a new instance of the ChecklistEntityResponseParser class.
        /// </summary>
        /// <param name="checklist">The checklist entity that will receive retrieved data.</param>
        public ChecklistEntityResponseParser(ChecklistEntity checklist) {
            this.Checklist = checklist;
        }

        /// <summary>
        ///  Try parse the entity response.
        /// </summary>
        /// <param name="response">The response with the entity.</param>
        /// <returns>If parsing succeeds.</returns>
        public bool TryParseResponse(ChecklistEntityResponse response) {
            // Returning here means nothing is saved for a null response or a null checklist.
            if(response == null || Checklist == null) {
                return false;
            }

            bool saved              = true;
            // A fresh settings object is built on every call; keys missing from the response leave
            // its defaults, and unknown keys are ignored.
            ChecklistSettings checklistSettings                     = new ChecklistSettings();
            List<string> validationRequrementCodes                  = new List<string>();

            if(response.Attributes != null) {
                foreach(KeyValuePair<string, object> pair in response.Attributes) {
                    switch(pair.Key) {
                        case ATTRIBUTE_ALLOWBULKANSWER:
                        // Boolean values are converted with false passed as the default.
                        checklistSettings.AllowBulkAnswer           = pair.Value.ToBoolean(false);
                        break;
                        case ATTRIBUTE_ALLOWWEIGHTING:
                        checklistSettings.AllowWeighting            = pair.Value.ToBoolean(false);
                        break;
                        case VALIDATIONREQUIREMENT:
                        validationRequrementCodes.AddRange(GetValidationRequirements(pair.Value));
                        break;
                    }
                }
            }

            if(response.Settings != null) {
                foreach(KeyValuePair<string, object> pair in response.Settings) {
                    switch(pair.Key) {
                        case SETTING_POSITIVERESPONSE:
                        // The response texts are converted with the localized "Yes" or "No" string
                        // passed as the default.
                        checklistSettings.PositiveResponse          = pair.Value.ToText(ApplicationStringProvider.GetString("Yes"));
                        break;
                        case SETTING_NEGATIVERESPONSE:
                        checklistSettings.NegativeResponse          = pair.Value.ToText(ApplicationStringProvider.GetString("No"));
                        break;
                        case SETTING_INCLUDENA_YES_NO:
                        checklistSettings.IncludeNaForYesNo         = pair.Value.ToBoolean(false);
                        break;
                        case SETTING_INCLUDENA_SCORE:
                        checklistSettings.IncludeNAForScore         = pair.Value.ToBoolean(false);
                        break;
                        case SETTING_SCORE:
                        // A missing or non-list Score value is skipped; continue moves on to the
                        // next settings pair and leaves Scores unset.
                        if(pair.Value == null || !(pair.Value is IEnumerable<object>)) {
                            continue;
                        }
                        var scores                                  = new List<ChecklistSettings.Score>();
                        foreach(var scoreObject in pair.Value as IEnumerable<object>) {
                            ChecklistSettings.Score score  = null;
                            // An item may already be a Score or be something whose ToString gives
                            // JSON for one; items that deserialize to null are dropped.
                            if(scoreObject is ChecklistSettings.Score)
                            {
                                score                               = scoreObject as ChecklistSettings.Score;
                            }
                            else
                            {
                                score                               = JsonConvert.DeserializeObject<ChecklistSettings.Score>(scoreObject.ToString());
                            }
                            if(score != null) {
                                scores.Add(score);
                            }
                        }
                        checklistSettings.Scores                    = scores;
                        break;
                        case VALIDATIONREQUIREMENT:
                        validationRequrementCodes.AddRange(GetValidationRequirements(pair.Value));
                        break;
                    }
                }
            }

            // Assigned after both loops, so codes from Attributes come before codes from Settings;
            // duplicates are kept.
            checklistSettings.ValidationRequirementsCodes           = validationRequrementCodes;

            if(response.Questions != null) {
                saved = ParseQuestionResponses(response.Questions);
            }

            // The settings are written only if every question saved; the result of this save then
            // becomes the method's result.
            if(saved)
            {
                ChecklistSettingsEntity checklistSettingsEntity = new ChecklistSettingsEntity()
                {
                    ChecklistID     = Checklist.ChecklistId,
                    ChecklistSettings = JsonConvert.SerializeObject(checklistSettings)
                };

                saved = checklistSettingsEntity.Save();
            }

            return saved;
        }

        /// <summary>
        ///  Parse question responses.
        /// </summary>
        /// <param name="responses">The question responses.</param>
        /// <param name="parent">The parent question.</param>
        /// <returns>If parsing succeeds.</returns>
        protected bool ParseQuestionResponses(IEnumerable<ChecklistEntityResponse.ChecklistQuestionResponse> responses, QuestionEntity parent = null) {
            // listOrder restarts at 0 for every sibling list, so ListOrder is a position among
            // siblings. For example, top-level questions A and B get 0 and 1, and B's children
            // start again at 0.
            bool saved      = true;
            int listOrder   = 0;

            foreach(ChecklistEntityResponse.ChecklistQuestionResponse response in responses) {
                // A top-level question is its own root; a child takes its parent's root, so every
                // descendant of top-level question 5 carries RootQuestionId 5.
                var question = new QuestionEntity() {
                    QuestionId          = response.QuestionID,
                    ParentQuestionId    = parent?.QuestionId,
                    RootQuestionId      = parent == null ? response.QuestionID : parent.RootQuestionId,
                    QuestionText        = response.Question,
                    HelpText            = response.HelpText,
                    Reference           = response.Reference,
                    QuestionType        = response.QuestionType,
                   ListOrder           = listOrder
                };

                // An empty or unrecognized bulk answer type leaves BulkAnswerQuestionType unset.
                if(response.Settings != null && response.Settings.ContainsKey(SETTING_BULKANSWERQUESTIONTYPE)) {
                    // check bulk answer info
                    var bulkAnswerQuestionType = response.Settings[SETTING_BULKANSWERQUESTIONTYPE]?.ToString();

                    if(!String.IsNullOrEmpty(bulkAnswerQuestionType)) {
                        switch(bulkAnswerQuestionType) {
                            case SETTING_BULKANSWERQUESTIONTYPE_YES_NO:
                            question.BulkAnswerQuestionType         = ChecklistQuestionType.YesNo;
                            break;
                            case SETTING_BULKANSWERQUESTIONTYPE_SCORE:
                            question.BulkAnswerQuestionType         = ChecklistQuestionType.Score;
                            break;
                            case SETTING_BULKANSWERQUESTIONTYPE_TEXT:
                            question.BulkAnswerQuestionType         = ChecklistQuestionType.Text;
                            break;
                        }
                    }
                }

                // Save is called before the && check, so each question is still saved after an
                // earlier failure, and the failure is carried forward in saved. The parent is
                // saved before its children.
                saved = question.Save() && saved;

                if(response.Questions != null) {
                    // The recursion also runs regardless of earlier failures, passing this
                    // question as the parent of the nested list.
                    saved = ParseQuestionResponses(response.Questions, question) && saved;
                }

                listOrder++;
            }

            return saved;
        }

        private IEnumerable<string> GetValidationRequirements(object validationRequirementsObject)
        {
           // A string sequence is returned as is, and any other object sequence is converted item
           // by item with ToString. Anything else, including null, yields no codes. A lone string
           // is not an IEnumerable of string or of object, so it also yields no codes.
           if( validationRequirementsObject is IEnumerable<string> )
           {
              return validationRequirementsObject as IEnumerable<string>;
           }
           else if(validationRequirementsObject is IEnumerable<object>)
           {
              var validationRequirements = new List<string>();

              foreach(var objectItem in validationRequirementsObject as IEnumerable<object>)
              {
                 validationRequirements.Add(objectItem.ToString());
              }

              return validationRequirements;
           }
           else
           {
              return Enumerable.Empty<string>();;
           }
        }
    }
}
