/*
 * Keeps a cache of checklist answers for one parent entity and writes each change straight into
 * relationship entities, so that an explicit save can later commit them. DataBind, or Rebind,
 * loads the relationships of ParentType/ParentId that match both RelationshipName and
 * RelationshipEntityName and builds the per-question cache from them. SaveChecklistAnswer and the
 * bulk-answer path update that cache, save a dirty relationship with pending edits, and mark a
 * record root parent dirty once. Save(true) then commits the pending edits of every dirty cached
 * answer, recursing through child relationships and attachments. The parent properties must be set
 * and DataBind called before any other member is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.UI.Prompt;
using PrineVan.Mobile.Core.Data;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.I18n;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public class MultiAnswerController
    {
		/// <summary>
		/// Backing delegate for AnswerDetailsRequired; SaveChecklistAnswer raises it directly after
		/// a null check, because the public event has custom accessors.
		/// </summary>
		private event EventHandler<ChecklistQuestionEventArgs> answerDetailsRequired;
        public event EventHandler<ChecklistQuestionEventArgs> AnswerDetailsRequired
        {
		   add
		   {
		       answerDetailsRequired += value;
		   }
		   remove
		   {
		       answerDetailsRequired -= value;
		   }
        }
		
		/// <summary>
		/// Null until DataBind runs. Only Save checks for null; Validate, BulkAnswerCategory and
		/// SaveChecklistAnswer dereference it directly.
		/// </summary>
		public ChecklistQuestionInformation ChecklistQuestionInfomation { get; protected set; }
		public ChecklistSettings ChecklistSettings { get; private set; }
		public IEnumerable<IChecklistQuestion> Questions { get; private set; }

        /// <summary>
        /// ParentType and ParentId select which relationships are loaded, and together with the
        /// root values they become the parent information of new answer relationships.
        /// </summary>
        public String ParentType { get; set; }
        public int ParentId { get; set; }
        public String RootParentType { get; set; }
        public int RootParentId { get; set; }
        public String RelationshipName { get; set; }
        public string RelationshipEntityName { get; set; }

		/// <summary>
		/// Limits MarkRootParentAsDirty to one record write per editing cycle; Save(true) clears it
		/// so the next change marks the record again.
		/// </summary>
		private bool rootParentAlreadyMarkedDirty;

		public MultiAnswerController ()
		{
		    rootParentAlreadyMarkedDirty = false;
		}

		public void DataBind(int rootQuestionId, ChecklistSettings checklistSettings, IEnumerable<IChecklistQuestion> questions)
		{
            ChecklistSettings = checklistSettings;
			Questions = questions;
            // A relationship is kept only if it matches both predicates, on name and on entity
            // name.
            IEnumerable <RelationshipEntity> relationships = RelationshipUtilities.GetRelationships (ParentType, ParentId, 
                new EntityPredicateExpression<RelationshipEntity> (r => r.RelationshipName == RelationshipName), 
                new EntityPredicateExpression<RelationshipEntity> (r => r.RelationshipEntityName == RelationshipEntityName));
            ChecklistQuestionInformationProvider informationProvider = new ChecklistQuestionInformationProvider (questions, relationships);
            ChecklistQuestionInfomation = informationProvider.GetInformation (rootQuestionId);
        }
		
		/// <summary>
		/// Reuses the Questions stored by DataBind, so DataBind must have been called first.
		/// </summary>
		public void Rebind(int rootQuestionId)
		{
            IEnumerable <RelationshipEntity> relationships = RelationshipUtilities.GetRelationships (ParentType, ParentId, 
                new EntityPredicateExpression<RelationshipEntity> (r => r.RelationshipName == RelationshipName), 
                new EntityPredicateExpression<RelationshipEntity> (r => r.RelationshipEntityName == RelationshipEntityName));
            ChecklistQuestionInformationProvider informationProvider = new ChecklistQuestionInformationProvider (Questions, relationships);
            ChecklistQuestionInfomation = informationProvider.GetInformation (rootQuestionId);
		}
		
		/// <summary>
		/// Save(false) changes nothing and returns true. Only cached answers flagged Dirty that
		/// already have a relationship id are committed. The method returns true whatever was
		/// saved.
		/// </summary>
		public bool Save(bool explicitSave)
		{
		    if (explicitSave)
		    {
		        rootParentAlreadyMarkedDirty = false;
    		    
		        if (ChecklistQuestionInfomation != null)
		        {
		            foreach(ChecklistQuestionInformation.AnswerInformation answerInfo in ChecklistQuestionInfomation.AnswersInformation.Values.Where(a => a.Dirty))
	    		    {
	    		        if (answerInfo.RelationshipID.HasValue)
	    		        {
	              	        RelationshipEntity relationship = Repository.GetSingle<RelationshipEntity, int>(answerInfo.RelationshipID.Value);
	    		            SaveRelationshipExplicit(relationship);
	    		        }
		            }
		        }
		    }
		    
			return true;
		}
		
		/// <summary>
		/// Commits pending edits in place. Example: Active=false, EditActive=true gives
		/// Active=true, EditActive=null. The edit data is folded into RelationshipData and cleared,
		/// then the same commit runs on each child relationship and attachment.
		/// </summary>
		protected void SaveRelationshipExplicit(RelationshipEntity relationship)
		{
		    if (relationship != null)
		    {
		        relationship.Dirty = false;
    		    if (relationship.EditActive.HasValue)
    		    {
    		        relationship.Active = relationship.EditActive.Value;
    		        relationship.EditActive = null;
    		    }

    		    // The merge has to run before EditRelationshipData is replaced, or the pending
    		    // edits would be lost.
    		    relationship.RelationshipData = DataEntityUtilities.MergeData(relationship, DataTarget.Data | DataTarget.EditData);
    		    relationship.EditRelationshipData = new Dictionary<string, object>();

      	        relationship.Save();
      	        
      	        // Save child relationships and attachments
      	        foreach(RelationshipEntity childRelationship in RelationshipUtilities.GetRelationships<RelationshipEntity>(relationship.RelationshipId, true))
      	        {
      	            SaveRelationshipExplicit(childRelationship);
      	        }
      	        
      	        foreach(AttachmentEntity childAttachment in AttachmentEntityUtilities.GetAttachments<RelationshipEntity>(relationship.RelationshipId, true))
      	        {
      	            SaveAttachmentExplicit(childAttachment);
      	        }
		    }
		}
		
		/// <summary>
		/// Attachments carry only a pending active flag; there is no data to merge.
		/// </summary>
		protected void SaveAttachmentExplicit(AttachmentEntity attachment)
		{
		    if (attachment != null)
		    {
		        if (attachment.EditActive.HasValue)
		        {
		            attachment.Active = attachment.EditActive.Value;
		            attachment.EditActive = null;
		        }
		        attachment.Dirty = false;
      	        attachment.Save();
		    }
		}

		/// <summary>
		/// Only questions whose ParentQuestionId equals their RootQuestionId are checked.
		/// Categories validate against the whole cache, other questions against their own answer.
		/// Missing dictionary keys throw. An empty question set returns true with an empty list.
		/// </summary>
		public bool Validate(out IEnumerable<IChecklistQuestion> invalidTopLevelQuestion) 
        {
            bool valid = true;
            List<IChecklistQuestion> invalidQuestions = new List<IChecklistQuestion>();
            foreach(IChecklistQuestion q in Questions.Where(q => q.ParentQuestionId == q.RootQuestionId))
            {
                if (q.QuestionType == ChecklistQuestionType.Category)
                {
                    if (!ChecklistQuestionInfomation.CategoriesInformation[q.QuestionId].Validate(ChecklistQuestionInfomation, ChecklistSettings))
                    {
                        valid = false;
                        invalidQuestions.Add(q);
                    }
                }
                else
                {
                    if (!ChecklistQuestionInfomation.AnswersInformation[q.QuestionId].Validate(ChecklistSettings, true))
                    {
                        valid = false;
                        invalidQuestions.Add(q);
                    }
                }
            }
            
            invalidTopLevelQuestion = invalidQuestions;
    
            return valid;
        }
		
		/// <summary>
		/// Returns false when the category is unknown or the user cancels; otherwise it applies the
		/// answer and returns true. Example: if one question of targetType already holds a
		/// different answer, the prompt is shown once.
		/// </summary>
		public async Task<bool> BulkAnswerCategory(int categoryId, ChecklistQuestionType targetType, ChecklistAnswer answer)
		{
		    if(!ChecklistQuestionInfomation.CategoriesInformation.ContainsKey(categoryId))
		    {
		        return false;
		    }
		    
		    bool promptUser = false;
		    // The scan stops at the first answered question of the target type whose answer
		    // differs; questions not in the cache are skipped.
		    foreach(int questionId in ChecklistQuestionInfomation.CategoriesInformation[categoryId].QuestionIDs)
		    {
                if (ChecklistQuestionInfomation.AnswersInformation.ContainsKey(questionId))
			    {
			        ChecklistQuestionInformation.AnswerInformation answerInfo = ChecklistQuestionInfomation.AnswersInformation[questionId];
			        if (answerInfo.QuestionType == targetType && answerInfo.Answered && AnswerUtilities.IsDifferent(answerInfo.Answer, answer))
			        {
			            promptUser = true;
			            break;
			        }
			    }
		    }
		    
		    if(promptUser)
		    {
		        string message = ApplicationStringProvider.GetString("Form_Checklist_BulkAnswer_Prompt");
		        // Yes means Apply; any other result cancels and returns false with nothing
		        // changed.
		        if (await ApplicationFormPromptBuilder.Builder.WaitForPromptInputAsync<string>(null, message, PromptType.ApplyCancel) == PromptResult.Yes)
                {
    		        // User wants to overwrite the answers
                    BulkAnswerQuestions(categoryId, targetType, answer);
                }
                else
                {
                    // User doesn't want to overwrite the answers
                    return false;
                }
		    }
		    else
		    {
		        BulkAnswerQuestions(categoryId, targetType, answer);
		    }
		    
		    return true;
		}
		
		/// <summary>
		/// Each matching question gets its own copy, with QuestionId set to that question. Only
		/// Score, Text and YesNoOther are taken from the given answer.
		/// </summary>
		protected void BulkAnswerQuestions(int categoryId, ChecklistQuestionType targetType, ChecklistAnswer answer)
		{
            foreach(int questionId in ChecklistQuestionInfomation.CategoriesInformation[categoryId].QuestionIDs)
		    {
		        if (ChecklistQuestionInfomation.AnswersInformation.ContainsKey(questionId) && ChecklistQuestionInfomation.AnswersInformation[questionId].QuestionType == targetType)
			    {
			        // Copy the answer information this is an uneditable part of the specific answer
                    ChecklistAnswer answerCopy = new ChecklistAnswer()
                    {
                        QuestionId = questionId,
                        Score = answer.Score,
                        Text = answer.Text,
                        YesNoOther = answer.YesNoOther
                    };
                    // checkIfDetailsRequired stays false, so bulk answers never raise
                    // AnswerDetailsRequired.
                    SaveChecklistAnswer(answerCopy);
			    }
		    }
		}

		/// <summary>
		/// Returns false only when the question is not in the cache. An unchanged answer returns
		/// true with nothing written.
		/// </summary>
		public bool SaveChecklistAnswer(ChecklistAnswer answer, bool checkIfDetailsRequired = false)
        {
		    if (!ChecklistQuestionInfomation.AnswersInformation.ContainsKey(answer.QuestionId))
		    {
		        return false;
		    }

            ChecklistQuestionInformation.AnswerInformation answerInfo = ChecklistQuestionInfomation.AnswersInformation[answer.QuestionId];
            if (AnswerUtilities.IsDifferent(answerInfo.Answer, answer))
		    {
                // Save the answer information to the cache version
                answerInfo.Answer = answer.Clone(true);
                // Answered is recomputed from the new answer, so clearing an answer can set it
                // back to false.
                answerInfo.Answered = AnswerUtilities.IsAnswered(answer);

                RelationshipEntity relationship = null;
                if (answerInfo.RelationshipID.HasValue)
                {
                    relationship = Repository.GetSingle<RelationshipEntity, int>(answerInfo.RelationshipID.Value);
                    // An inactive relationship that has no pending flag gets EditActive=true.
                    // Active itself changes only when SaveRelationshipExplicit commits it.
                    if (!relationship.EditActive.HasValue && !relationship.Active)
                    {
                        relationship.EditActive = true;
                    }
                    AnswerUtilities.UpdateAnswerRelationshipData(relationship, answer);
                }
                else
                {
    		        // For a question that has never been answered, a new relationship is created
    		        // under the parent and root and starts with a pending activation.
    		        relationship = AnswerUtilities.CreateNewAnswerRelationship(EntityParentUtilities.CreateParentInformation(ParentType, ParentId, RootParentType, RootParentId), RelationshipName, RelationshipEntityName, answer);
                    relationship.EditActive = true;
                }

                relationship.Dirty = true;
                relationship.Save();
                // Storing the id makes later changes reuse this relationship and lets Save(true)
                // find it.
                answerInfo.RelationshipID = relationship.RelationshipId;
                answerInfo.Dirty = true;
                
                MarkRootParentAsDirty();

                if (checkIfDetailsRequired)
                {
		            // The answer is checked with false as the second argument. Failing that check
		            // raises the event so the caller can ask for more details.
		            if (!answerInfo.Validate(ChecklistSettings, false))
		            {
    		            // Raise the event the question needs more details
    		            if (answerDetailsRequired != null)
    		            {
        		            answerDetailsRequired(this, new ChecklistQuestionEventArgs(answer.QuestionId));
    		            }
		            }
                }
            }
		    
		    return true;
        }
        
        private void MarkRootParentAsDirty()
        {
            // Only a root parent of the record type is marked; other root types are left
            // untouched.
            if (!rootParentAlreadyMarkedDirty && RootParentType == EntityParentUtilities.GetParentType<RecordEntity>())
            {
                // The root parent is a record, mark it dirty
                RecordEntity record = Repository.GetSingle<RecordEntity, int>(RootParentId);
                record.Dirty = true;
                record.Save();
                rootParentAlreadyMarkedDirty = true;
            }
        }

    }
    
    /// <summary>
    /// Carries the id of the question whose answer needs more details.
    /// </summary>
    public class ChecklistQuestionEventArgs : EventArgs
    {
        public int QuestionId { get; private set; }
        public ChecklistQuestionEventArgs(int questionId)
        {
            QuestionId = questionId;
        }
    }
}
