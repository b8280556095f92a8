using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.UI.Controller;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    /// <summary>
    /// Utilities and methods for managing and converting answer data from relationships
    /// </summary>
    public static class AnswerUtilities
    {
        /// <summary>
        /// Finds an existing relationship that stores an answer for the target parent and question
        /// </summary>
        /// <param name="parentInfo"> Supplies the parent information for the answer relationship </param>
        /// <param name="relationshipName"> Supplies the name of the relationship of the entity (generally "Checklist" or "Record") </param>
        /// <param name="entityName"> Supplies the name of the entity in the relationship (generally "Answer") </param>
        /// <param name="targetQuestionId"> Supplies the question id for the question for which to retrieve the answer; -1 indicates no question </param>
        /// <returns> The found answer relationship, or <c>null</c> if no such relationship exists </returns>
        public static RelationshipEntity GetRelationshipForQuestion(
            EntityParentInformation parentInfo,
            string relationshipName,
            string entityName,
            int targetQuestionId
            )
        {
            // search for an existing answer first
            var relationshipFilters = new IEntityPredicateExpression[]
            {
                new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipName == relationshipName),
                new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipEntityName == entityName),
                new EntityPredicateExpression<RelationshipEntity>(r => r.ParentType == parentInfo.ParentType),
                new EntityPredicateExpression<RelationshipEntity>(r => r.ParentId == parentInfo.ParentId),
                new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentType == parentInfo.RootParentType),
                new EntityPredicateExpression<RelationshipEntity>(r => r.RootParentId == parentInfo.RootParentId),
            };
            // Every relationship with this name, entity name, parent and root parent is loaded.
            // The question id is only inside the stored data, so it cannot be part of the
            // repository filter.
            var answerRelationships = Repository.GetCollection<RelationshipEntity>(relationshipFilters).ToList();


            // iterate over all answers and determine if one matches the question that this answer is for
            foreach (var relationship in answerRelationships)
            {
                // Merges all data layers before reading the question id, so an id held in any
                // layer is seen.
                var answerData = DataEntityUtilities.MergeData(relationship, DataTarget.All);
                // The JSON round trip turns the merged dictionary into a typed answer. Keys that
                // do not match a ChecklistAnswer property are dropped.
                var answer = Newtonsoft.Json.JsonConvert.DeserializeObject<ChecklistAnswer>(Newtonsoft.Json.JsonConvert.SerializeObject(answerData));

                // The first relationship whose merged data has this question id is returned. Any
                // later relationships for the same question are never looked at.
                if (answer.QuestionId == targetQuestionId)
                {
                    // The relationship is returned as stored. Nothing is changed or saved here.
                    return relationship;
                }
            }


            // Null means no relationship under this parent holds an answer for the question.
            // Callers decide whether to create one.
            return null;
        }


        /// <summary>
        /// Finds the answer relationship for the the answer related to a question; if no existing relationship is found, then a new relationship is created; the relationship returned is not added to the repository
        /// </summary>
        /// <param name="questionId"> Supplies the id of the question for which to get/create the answer relationship; can be <c>-1</c> for a parent answer </param>
        /// <param name="rootparentId"> Supplies the root parent to which the relationship is associated; typically a checklist instance </param>
        /// <param name="relationshipEntityName"> Supplies the name of the relationship entity; typically "Answer" </param>
        /// <param name="answerData"> Returns the answer data from the existing or new relationship </param>
        /// <returns> An existing answer relationship to the supplied question, or a new relationship </returns>
        public static RelationshipEntity GetAnswerForQuestion(int questionId, int rootparentId, string relationshipEntityName, out ChecklistAnswer answerData)
        {
            // search for an existing answer first
            var relationshipFilters = new IEntityPredicateExpression[]
            {
                new EntityPredicateExpression<RelationshipEntity>(r => r.ParentId == rootparentId),
                new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipEntityName == relationshipEntityName),
                new EntityPredicateExpression<RelationshipEntity>(r => r.SyncActive == null || r.SyncActive == true),
            };
            // This matches on ParentId only, against the root parent id. Parent type and root
            // parent type are not filtered, so relationships of other parent types with the same
            // id are also checked. Rows with SyncActive set to false are left out; a null
            // SyncActive counts as active.
            var answerRelationships = Repository.GetCollection<RelationshipEntity>(relationshipFilters).ToList();


            // iterate over all answers and determine if one matches the question that this answer is for
            foreach (var relationship in answerRelationships)
            {
                // Merged data from all layers is read, as in GetRelationshipForQuestion.
                var answerDataJson = Newtonsoft.Json.JsonConvert.SerializeObject(DataEntityUtilities.MergeData(relationship, DataTarget.All));
                // The out value is set on every pass, so on a match it holds that relationship's
                // answer.
                answerData = Newtonsoft.Json.JsonConvert.DeserializeObject<ChecklistAnswer>(answerDataJson);


                // A question id of -1 matches an answer stored for the parent rather than for a
                // child question.
                if (answerData.QuestionId == questionId)
                {
                    return relationship;
                }
            }


            // The out parameter must be assigned before returning, so it is null when nothing is
            // found.
            answerData = null;
            return null;
        }


        /// <summary>
        /// Determines a mapping between child questions and existing child answers for a parent question
        /// </summary>
        /// <param name="relationships"> Supplies the answer relationships to use </param>
        /// <returns> The mapping of answer data by a question </returns>
        public static IDictionary<int, System.Tuple<ChecklistAnswer, RelationshipEntity>> GetChecklistAnswersFromRelationships(
            this IEnumerable<RelationshipEntity> relationships
            )
        {
            // Keyed by question id, so at most one answer is kept per question.
            var answerMapping = new Dictionary<int, System.Tuple<ChecklistAnswer, RelationshipEntity>>();


            // Input order decides which relationship wins when several hold the same question id.
            foreach (var relationship in relationships)
            {
                var answerData = DataEntityUtilities.MergeData(relationship, DataTarget.All);
                // Deserializing can yield null, which is why the check below is needed.
                var answer = Newtonsoft.Json.JsonConvert.DeserializeObject<ChecklistAnswer>(Newtonsoft.Json.JsonConvert.SerializeObject(answerData));

                if (answer != null)
                {
                    // Only the first answer seen for a question id is kept. Later duplicates are
                    // skipped silently rather than throwing on Add.
                    if (!answerMapping.ContainsKey(answer.QuestionId))
                    {
                        answerMapping.Add(answer.QuestionId, new System.Tuple<ChecklistAnswer, RelationshipEntity>(answer, relationship));
                    }
                }
            }


            return answerMapping;
        }


        /// <summary>
        /// Creates a new answer relationship for a question in a checklist parent
        /// </summary>
        /// <param name="parentInfo"> Supplies the relationship parent </param>
        /// <param name="relationName"> Supplies the name of the relationship name to use </param>
        /// <param name="entityName"> Supplies the name of the relationship entity to use (typically "Answer") </param>
        /// <param name="questionId"> Supplies the question id that the answer is being created for; use -1 for the parent score </param>
        /// <param name="answer"> Supplies an output instance of the answer data object in the new relationship </param>
        /// <returns> A new answer relationship for a child question or checklist </returns>
        public static RelationshipEntity CreateNewAnswer(EntityParentInformation parentInfo, string relationName, string entityName, int questionId, out ChecklistAnswer answer)
        {
            // The new relationship is not saved here. The caller must add it to the repository.
            var relationship = RelationshipController.CreateNewRelationship(parentInfo, relationName, entityName);
            // New answers are marked valid straight away. The lookups that use validOnly filter on
            // Valid == true.
            relationship.Valid = true;


            // Only the question id is set. Yes/no, score and text stay null, so IsAnswered is
            // false for a new answer.
            answer = new ChecklistAnswer
            {
                QuestionId = questionId
            };


            // The answer is written into the edit layer as a plain dictionary through a JSON round
            // trip. Data and SyncData are left untouched.
            relationship.EditRelationshipData = Newtonsoft.Json.JsonConvert.DeserializeObject<IDictionary<string, object>>(
                Newtonsoft.Json.JsonConvert.SerializeObject(answer));


            return relationship;
        }


        /// <summary>
        /// Yields pairs of questions and their associated answers (new or existing)
        /// </summary>
        /// <param name="parentQuestion"> Supplies the parent question whose children are required </param>
        /// <param name="parentInfo"> Supplies the parent where the answers are stored </param>
        /// <param name="relationshipName"> Supplies the name of the relationship for answers; typically "Checklist" </param>
        /// <param name="relationshipEntityName"> Supplies the name of the relationship entity for answers; typically "Answer" </param>
        /// <returns> A collection of pairs, with a question as the key and and answer relationship as the value </returns>
        public static IEnumerable<KeyValuePair<IChecklistQuestion, RelationshipEntity>> GetAllAnswersForQuestion(
            IChecklistQuestion parentQuestion,
            EntityParentInformation parentInfo,
            string relationshipName,
            string relationshipEntityName
            )
        {
            // while there are more questions, iterate through to find existing relationships
            var childrenQuestions = ChecklistQuestionProvider.Current.GetChildrenQuestions(parentQuestion.QuestionId, true);
            // This is lazy: each child is looked up, or a new answer created, only when the caller
            // reaches it. Enumerating twice creates new unsaved relationships again for unanswered
            // questions.
            foreach (var child in childrenQuestions)
            {
                ChecklistAnswer answerData;
                // The lookup uses the root parent id, not the parent id, which matches how
                // GetAnswerForQuestion filters.
                var relationship = GetAnswerForQuestion(child.QuestionId, parentInfo.RootParentId, relationshipEntityName, out answerData);

                if (relationship == null)
                {
                    // The out answerData is overwritten with the new answer but is not yielded.
                    // Only the relationship is returned.
                    relationship = AnswerUtilities.CreateNewAnswer(parentInfo, relationshipName, relationshipEntityName, child.QuestionId, out answerData);
                }

                yield return new KeyValuePair<IChecklistQuestion, RelationshipEntity>(child, relationship);
            }
        }


        /// <summary>
        /// Modifies the data contents of a checklist answer with a yes/no/other value, applying necessary cleaning and formatting
        /// </summary>
        /// <param name="answer"> Supplies an answer to be modified </param>
        /// <param name="value"> Supplies a yes/no answer </param>
        /// <returns> <c>True</c> if the answer was modified, else <c>false</c> if no change occurred </returns>
        public static bool SetBooleanAnswer(ChecklistAnswer answer, int? value)
        {
            // Setting the same value again clears it, acting as a toggle. For example, YesNoOther
            // 1 with value 1 becomes null, and YesNoOther 1 with value 0 becomes 0. This always
            // reports a change.
            answer.YesNoOther = answer.YesNoOther == value ? null : value;
            return true;
        }


        /// <summary>
        /// Modifies the data contents of a checklist answer with a score, applying necessary cleaning and formatting
        /// </summary>
        /// <param name="answer"> Supplies an answer to be modified </param>
        /// <param name="value"> Supplies a numerical score answer </param>
        /// <returns> <c>True</c> if the answer was modified, else <c>false</c> if no change occurred </returns>
        public static bool SetScoreAnswer(ChecklistAnswer answer, int? value)
        {
            // Passing null clears an existing score. Passing null when there is no score leaves it
            // alone and returns false.
            if (!value.HasValue && answer.Score.HasValue)
            {
                answer.Score = null;
                return true;
            }
            else if (value.HasValue && (!answer.Score.HasValue || value.Value != answer.Score.Value))
            {
                // Only a differing or first score is written, so the return value can be used to
                // skip needless saves.
                answer.Score = value;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Modifies the data contents of a checklist answer with a text answer, applying necessary cleaning and formatting
        /// </summary>
        /// <param name="answer"> Supplies an answer to be modified </param>
        /// <param name="text"> Supplies a text answer </param>
        /// <returns> <c>True</c> if the answer was modified, else <c>false</c> if no change occurred </returns>
        public static bool SetTextAnswer(ChecklistAnswer answer, string text)
        {
            // This uses ordinal string comparison. Null and the empty string count as different,
            // so going from null to "" reports a change.
            if (answer.Text != text)
            {
                answer.Text = text;
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Creates some relationship to store a checklist question answer, with the supplied answer data
        /// </summary>
        /// <param name="parentInfo"> Supplies the parent information for the new relationship </param>
        /// <param name="relationName"> Supplies the relationship name to use </param>
        /// <param name="entityName"> Supplies the relationship entity name to use </param>
        /// <param name="answer"> Supplies the answer data </param>
        /// <returns> The new relationship containing the answer data </returns>
        public static RelationshipEntity CreateNewAnswerRelationship(EntityParentInformation parentInfo, string relationName, string entityName, ChecklistAnswer answer)
        {
            var relationship = RelationshipController.CreateNewRelationship(parentInfo, relationName, entityName);
            relationship.Valid = true;


            relationship.EditRelationshipData = Newtonsoft.Json.JsonConvert.DeserializeObject<IDictionary<string, object>>(
                Newtonsoft.Json.JsonConvert.SerializeObject(answer));


            return relationship;
        }


        /// <summary>
        /// Updates a stored relationship entity's answer data with a modified answer
        /// </summary>
        /// <param name="relationship"> Supplies the relationship that stores the answer </param>
        /// <param name="answer"> Supplies the modified answer </param>
        public static void UpdateAnswerRelationshipData(RelationshipEntity relationship, ChecklistAnswer answer)
        {
            relationship.EditRelationshipData = Newtonsoft.Json.JsonConvert.DeserializeObject<IDictionary<string, object>>(
                Newtonsoft.Json.JsonConvert.SerializeObject(answer));
        }


        /// <summary>
        /// Determines if the answer contains an actual value
        /// </summary>
        /// <param name="answer"> Supplies the answer to examine </param>
        /// <returns> <c>True</c> if the given answer has an answer; <c>false</c> otherwise </returns>
        public static bool IsAnswered(this ChecklistAnswer answer)
        {
            // A missing answer counts as unanswered rather than throwing.
            if (answer == null)
            {
                return false;
            }


            // Any one of the three kinds counts. A yes/no of 0 or a score of 0 is still answered,
            // because only null is excluded. Empty text is not an answer.
            return (answer.YesNoOther != null || answer.Score != null || !string.IsNullOrEmpty(answer.Text));
        }


        /// <summary>
        /// Determines if the two answers contain different data
        /// </summary>
        /// <param name="answer"> Supplies one answer </param>
        /// <param name="other"> Supplies another answer </param>
        /// <returns> <c>True</c> if the two answers contain different data; <c>false</c> otherwise </returns>
        public static bool IsDifferent(this ChecklistAnswer answer, ChecklistAnswer other)
        {
            // If either side is null the answers count as different, even when both are null.
            if (answer == null || other == null)
            {
                return true;
            }


            // Only the value fields are compared. The question id and any other data are ignored.
            return (answer.YesNoOther != other.YesNoOther
                || answer.Score != other.Score
                || answer.Text != other.Text);
        }


        /// <summary>
        /// Determines if a given question instance and an answer thereto requires a finding for a checklist answer validation
        /// </summary>
        /// <param name="answerInfo"> Supplies information about an answer </param>
        /// <param name="settings"> Supplies the settings for validation requirements </param>
        /// <returns> <c>True</c> if a finding is required for the answer; <c>false</c> otherwise </returns>
        public static bool RequireFinding(this ChecklistQuestionInformation.AnswerInformation answerInfo, ChecklistSettings settings)
        {
            // Only yes/no and score questions can require a finding. Every other question type
            // falls through to false.
            if (answerInfo.QuestionType == ChecklistQuestionType.YesNo)
            {
                // Only an answered yes/no with value 0 counts as a negative answer. A null or any
                // non-zero value does not.
                if (answerInfo.Answered && (0 == answerInfo.Answer.YesNoOther))
                {
                    // For yes/no questions, the checklist-wide settings codes decide. The codes
                    // here are assumed to be non-null.
                    return settings.ValidationRequirementsCodes.Contains("NEGATIVE-ANSWER-REQUIRE-FINDING");
                }
            }
            else if (answerInfo.QuestionType == ChecklistQuestionType.Score)
            {
                if (answerInfo.Answered && answerInfo.Answer.Score != null)
                {
                    // The answer score is matched by ScoreID against the configured scores. A
                    // score with no matching configuration never requires a finding.
                    var matchedScore = settings.Scores.FirstOrDefault((s) => s.ScoreID == answerInfo.Answer.Score.Value);
                    
                    if (matchedScore != null)
                    {
                        // A matched score with no codes requires nothing.
                        if (matchedScore.ValidationRequirementsCodes != null)
                        {
                            return matchedScore.ValidationRequirementsCodes.Contains("SCORE-REQUIRE-FINDING");
                        }
                    }
                }
            }


            // Also reached when a negative-answer rule is not configured, or the question is
            // unanswered.
            return false;
        }


        /// <summary>
        /// Determines if a given question instance and an answer thereto requires an action for a checklist answer validation
        /// </summary>
        /// <param name="answerInfo"> Supplies information about an answer </param>
        /// <param name="settings"> Supplies the settings for validation requirements </param>
        /// <returns> <c>True</c> if an action is required for the answer; <c>false</c> otherwise </returns>
        public static bool RequiresAction(this ChecklistQuestionInformation.AnswerInformation answerInfo, ChecklistSettings settings)
        {
            // This mirrors RequireFinding but checks the ACTION codes instead of the FINDING
            // codes.
            if (answerInfo.QuestionType == ChecklistQuestionType.YesNo)
            {
                if (answerInfo.Answered && (0 == answerInfo.Answer.YesNoOther))
                {
                    return settings.ValidationRequirementsCodes.Contains("NEGATIVE-ANSWER-REQUIRE-ACTION");
                }
            }
            else if (answerInfo.QuestionType == ChecklistQuestionType.Score)
            {
                if (answerInfo.Answered && answerInfo.Answer.Score != null)
                {
                    // The score is looked up by ScoreID, as in RequireFinding. Unknown scores
                    // require no action.
                    var matchedScore = settings.Scores.FirstOrDefault((s) => s.ScoreID == answerInfo.Answer.Score.Value);
                    
                    if (matchedScore != null)
                    {
                        if (matchedScore.ValidationRequirementsCodes != null)
                        {
                            return matchedScore.ValidationRequirementsCodes.Contains("SCORE-REQUIRE-ACTION");
                        }
                    }
                }
            }


            // Every other question type, and every unanswered question, requires no action.
            return false;
        }


        /// <summary>
        /// Determines if a given question instance has an actual finding created and saved
        /// </summary>
        /// <param name="answerInfo"> Supplies information about an answer </param>
        /// <returns> <c>True</c> if a finding exists for the question, <c>false</c> otherwise </returns>
        public static bool HasFindingViaRelationship(this ChecklistQuestionInformation.AnswerInformation answerInfo)
        {
            // Without a stored relationship id the answer has never been saved, so it cannot have
            // children.
            if (!answerInfo.RelationshipID.HasValue)
            {
                return false;
            }


            // Counts active, valid Finding relationships whose parent is this answer relationship.
            var count = Repository.GetCount<RelationshipEntity>(
                GetAnswerRelationshipFilters(EntityParentUtilities.GetParentType<RelationshipEntity>(), answerInfo.RelationshipID.Value, "Finding"));
            return count > 0;
        }


        /// <summary>
        /// Determines if a given question instance has an actual action created and saved
        /// </summary>
        /// <param name="answerInfo"> Supplies information about an answer </param>
        /// <returns> <c>True</c> if a action exists for the question, <c>false</c> otherwise </returns>
        public static bool HasActionViaRelationship(this ChecklistQuestionInformation.AnswerInformation answerInfo)
        {
            // An answer that has never been saved cannot have a task.
            if (!answerInfo.RelationshipID.HasValue)
            {
                return false;
            }


            bool hasAction = false;


            // search for immediate task associated with answer relationship
            hasAction = Repository.GetCount<RelationshipEntity>(
                GetAnswerRelationshipFilters(EntityParentUtilities.GetParentType<RelationshipEntity>(), answerInfo.RelationshipID.Value, "Task")) > 0;
            if (hasAction)
            {
                return true;
            }


            // then iterate through findings and see if any of them have an associated task
            var parentType = EntityParentUtilities.GetParentType<RelationshipEntity>();
            // Findings are loaded with validOnly false, so invalid findings that carry tasks still
            // count. The tasks themselves must be valid.
            var findings = Repository.GetCollection<RelationshipEntity>(
                GetAnswerRelationshipFilters(parentType, answerInfo.RelationshipID.Value, "Finding", false)).ToList();
            foreach (var finding in findings)
            {
                // One count query runs per finding, so the cost grows with the number of findings.
                hasAction = Repository.GetCount<RelationshipEntity>(
                    GetAnswerRelationshipFilters(parentType, finding.RelationshipId, "Task")) > 0;
                if (hasAction)
                {
                    return true;
                }
            }


            return false;
        }


        /// <summary>
        /// Determines if a given question instance has an action, of its own or of one of its findings as in HasActionViaRelationship, that is due before today (overdue) or due today or later (pending due)
        /// </summary>
        /// <param name="answerInfo"> Supplies information about an answer </param>
        /// <param name="filter"> Supplies <see cref="ChecklistQuestionFilters.OverdueActions"/> or <see cref="ChecklistQuestionFilters.PendingDueActions"/> </param>
        /// <returns> <c>True</c> if such an action exists for the question, <c>false</c> otherwise </returns>
        public static bool HasActionDueViaRelationship(this ChecklistQuestionInformation.AnswerInformation answerInfo, ChecklistQuestionFilters filter)
        {
            if (!answerInfo.RelationshipID.HasValue)
            {
                return false;
            }


            // The answer's own tasks, then those of its findings (valid or not).
            var parentType = EntityParentUtilities.GetParentType<RelationshipEntity>();
            var parentIds = new List<int> { answerInfo.RelationshipID.Value };
            parentIds.AddRange(Repository.GetCollection<RelationshipEntity>(
                GetAnswerRelationshipFilters(parentType, answerInfo.RelationshipID.Value, "Finding", false)).Select(f => f.RelationshipId));
            // As for overdue records, only the day counts: an action due today is due, not overdue.
            return parentIds.SelectMany(id => Repository.GetCollection<RelationshipEntity>(GetAnswerRelationshipFilters(parentType, id, "Task")))
                .Select(task => DataEntityUtilities.MergeData(task, DataTarget.All).TryGetValue("DueDate", out object dueDate) ? dueDate.ToDateTime() : null)
                .Any(dueDate => dueDate.HasValue && (dueDate.Value.Date < DateTime.Today) == (filter == ChecklistQuestionFilters.OverdueActions));
        }


        /// <summary>
        /// Determines if a given question instance has any details (including attachments) recorded
        /// </summary>
        /// <param name="answerInfo"> Supplies information about an answer </param>
        /// <returns> <c>True</c> if the question has details recorded, <c>false</c> otherwise </returns>
        public static bool HasDetailsViaRelationship(this ChecklistQuestionInformation.AnswerInformation answerInfo)
        {
            // An answer with no relationship id has nothing saved under it.
            if (!answerInfo.RelationshipID.HasValue)
            {
                return false;
            }


            // Any active child relationship of any entity name counts as a detail, whether valid
            // or not. This includes findings and tasks.
            var count = Repository.GetCount<RelationshipEntity>(
                GetAnswerRelationshipFilters(EntityParentUtilities.GetParentType<RelationshipEntity>(), answerInfo.RelationshipID.Value, null, false));
            // Relationships are checked first so the attachment query runs only when needed.
            if (count > 0)
            {
                return true;
            }


            // if still nothing, check for attachments
            count = Repository.GetCount<AttachmentEntity>(
                GetAnswerAttachmentFilters(EntityParentUtilities.GetParentType<RelationshipEntity>(), answerInfo.RelationshipID.Value));
            return count > 0;
        }


        #region Private
        /// <summary>
        /// Builds the filters for active children of a relationship. Parent type and id scope the
        /// query to children of that relationship.
        /// </summary>
        private static IEnumerable<IEntityPredicateExpression> GetAnswerRelationshipFilters(string parentType, int relationshipId, string relationshipEntityName = null, bool validOnly = true)
        {
            yield return new EntityPredicateExpression<RelationshipEntity>(r => r.ParentType == parentType);
            yield return new EntityPredicateExpression<RelationshipEntity>(r => r.ParentId == relationshipId);


            // A null SyncActive or EditActive counts as active, but Active itself must be true.
            yield return new EntityPredicateExpression<RelationshipEntity>(r => r.SyncActive == null || r.SyncActive == true);
            yield return new EntityPredicateExpression<RelationshipEntity>(r => r.EditActive == null || r.EditActive == true);
            yield return new EntityPredicateExpression<RelationshipEntity>(r => r.Active == true);


            // Passing false lets callers include entries that are not yet valid.
            if (validOnly)
            {
                yield return new EntityPredicateExpression<RelationshipEntity>(r => r.Valid == true);
            }


            // A null or empty name matches children of every entity name.
            if (!string.IsNullOrEmpty(relationshipEntityName))
            {
                yield return new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipEntityName == relationshipEntityName);
            }
        }


        /// <summary>
        /// Uses the same active rules as the relationship filters, without a Valid check.
        /// </summary>
        private static IEnumerable<IEntityPredicateExpression> GetAnswerAttachmentFilters(string parentType, int relationshipId)
        {
            yield return new EntityPredicateExpression<AttachmentEntity>(a => a.ParentType == parentType);
            yield return new EntityPredicateExpression<AttachmentEntity>(a => a.ParentId == relationshipId);


            yield return new EntityPredicateExpression<AttachmentEntity>(a => a.EditActive == null || a.EditActive == true);
            yield return new EntityPredicateExpression<AttachmentEntity>(a => a.SyncActive == null || a.SyncActive == true);
            yield return new EntityPredicateExpression<AttachmentEntity>(a => a.Active == true);
        }


        /// <summary>
        /// Converts a checklist answer from an entity source
        /// </summary>
        /// <param name="entity"> Supplies the relationship entity that has answer data </param>
        /// <returns> The checklist answer data </returns>
        public static PrineVan.Mobile.Core.Data.Checklist.ChecklistAnswer GetAnswerFromRelationship(RelationshipEntity entity)
        {
            // Unlike the other readers, this merges only Data and EditData. The SyncData layer is
            // ignored here.
            var mergedData = DataEntityUtilities.MergeData(entity, DataTarget.Data | DataTarget.EditData);
            var objectData = Newtonsoft.Json.JsonConvert.SerializeObject(mergedData);
            var answer = Newtonsoft.Json.JsonConvert.DeserializeObject<ChecklistAnswer>(objectData);
            return answer;
        }
        #endregion
    }
}
