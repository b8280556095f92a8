/*
 * Writes checklist answers into relationship entities as edit data. An answer object is turned
 * into a string-keyed dictionary by a JSON round trip and stored as EditRelationshipData. A single
 * answer is saved on this controller's own entity. A bulk answer is copied onto each entity
 * returned for the question, inside one repository transaction. A dirty single answer also flags
 * the root record as dirty when the root parent is a record, and BuildCategoryView hands this
 * entity's parent and root parent identity to a category control made by the supplied provider.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Container.Checklists;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public class AnswerController
    {
        private RelationshipEntity entity;
        private IFormRelationship config;
        private IConfigurationContext configContext;

        public RelationshipEntity Entity
        {
            get { return this.entity; }
        }

        public AnswerController(RelationshipEntity entity, IFormRelationship config, IConfigurationContext configContext)
        {
            this.entity = entity;
            this.config = config;
            this.configContext = configContext;
        }

        /// <summary>
        /// The provider creates the control, and the parent ids, types and title are copied onto it
        /// before OnCategoryViewBuilt is called, so the control already has them when it is told it
        /// was built.
        /// </summary>
        public IChecklistCategoryContainerControl BuildCategoryView(string title, ChecklistSettings settings, IChecklistQuestion question, IChecklistCategoryContainerProvider containerProvider)
        {
            IChecklistCategoryContainerControl control = containerProvider.CreateCategoryControl(question, settings, this.config, this.configContext);
            control.RootParentId   = this.entity.RootParentId;
            control.RootParentType = this.entity.RootParentType;
            control.ParentId       = this.entity.ParentId;
            control.ParentType     = this.entity.ParentType;
            control.RootTitle = title;

            // Let the control know that it has been rendered
            control.OnCategoryViewBuilt();

            return control;
        }

        /// <summary>
        /// Stores the given answer as an edit to base questions
        /// </summary>
        /// <param name="answer"></param>
        public bool StoreAnswer(ChecklistAnswer answer, bool isDirty)
        {
            // The previous edit data is replaced as a whole rather than merged. The entity is
            // saved whether or not it is dirty, and the method returns true in every case that
            // completes.
            this.entity.EditRelationshipData = this.ConvertAnswerToData(answer);
            this.entity.Dirty = isDirty;
            if (isDirty)
            {
                // A new entity is Active/Response by default... as such we need to set active (Edit Data) to true
                // BUT we only set it ot TRUE if it was previously false (Response) and we haven't already set EditActive
                if (!this.entity.EditActive.HasValue && !this.entity.Active)
                {
                    // default edits to true... we've got an answer already
                    this.entity.EditActive = true;
                }
            }
            this.entity.Save();
            if (isDirty)
            {
                // Runs only after the entity save, and only for dirty answers.
                this.MarkRootParentAsDirty();
            }

            return true;
        }

        public bool BulkAnswer(ChecklistQuestionType questionType, IChecklistQuestion question, ChecklistAnswer answer)
        {
            // Parent information is read from this controller's entity and passed along with its
            // relationship names, so the bulk answer reaches the answers found for the question
            // under that same parent.
            EntityParentInformation parentInfo = EntityParentUtilities.GetParentInfo(this.entity);

            Repository.BeginTransaction();
            foreach (KeyValuePair<IChecklistQuestion, RelationshipEntity> questionAnswer in
                    AnswerUtilities.GetAllAnswersForQuestion(question, parentInfo, this.entity.RelationshipName, this.entity.RelationshipEntityName))
            {
                IChecklistQuestion answerQuestion = questionAnswer.Key;
                // The same answer object is reused on every pass, and its QuestionId is rewritten
                // before conversion, so each stored dictionary carries its own question's id. The
                // caller's answer is left holding the last id.
                answer.QuestionId = answerQuestion.QuestionId;

                RelationshipEntity answerEntity = questionAnswer.Value;
                // Unlike StoreAnswer, this sets no Dirty flag or EditActive and does not mark the
                // root parent.
                answerEntity.EditRelationshipData = this.ConvertAnswerToData(answer);
                answerEntity.Save();
            }
            Repository.CommitTransaction();

            return true;
        }

        private IDictionary<string, object> ConvertAnswerToData(ChecklistAnswer answer)
        {
            // The Json.NET round trip yields a dictionary keyed by the answer's serialized
            // property names. Nested objects come back as Json.NET token objects, and whole
            // numbers come back as Int64, rather than as the original types.
            return JsonConvert.DeserializeObject<IDictionary<string, object>>(JsonConvert.SerializeObject(answer));
        }

        private void MarkRootParentAsDirty()
        {
            // Only a root parent whose type equals RecordEntity's parent type is loaded by
            // RootParentId and flagged; other root types are left untouched.
            if (this.entity.RootParentType == EntityParentUtilities.GetParentType<RecordEntity>())
            {
                RecordEntity record = Repository.GetSingle<RecordEntity, int>(this.entity.RootParentId);
                record.Dirty = true;
                record.Save();
            }
        }
    }
}
