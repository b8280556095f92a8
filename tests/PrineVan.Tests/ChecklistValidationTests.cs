/*
 * Each test opens its own SQLite file as the static Repository.Context, saves one Inspection
 * record, and stores checklist answers as relationship rows under that record. It then binds a
 * MultiAnswerController over a question tree hanging from a root category and compares the ids
 * Validate reports against the active validation requirement codes. Answers and details must be
 * saved before Bind, because binding is when the controller reads them; after an answer changes,
 * the test saves it and calls Rebind.
 */
using System;
using System.IO;
using System.Linq;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Data.Checklist.Validation;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Storage.SQLite;
using PrineVan.Mobile.Core.UI.Controller;
using Xunit;

// The ORM reaches storage through the static Repository.Context, so tests that set it must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrineVan.Tests
{
    /// <summary>
    /// Checklist answers stored as relationship rows under a record and validated through the
    /// answer controller, as the inspection screen does on save.
    /// </summary>
    public class ChecklistValidationTests : IDisposable
    {
        /// <summary>
        /// Id of the root category: Bind always adds it as the first question, and every Question
        /// reports it as its root.
        /// </summary>
        private const int Root = 1;
        /// <summary>
        /// A new GUID per test instance, and xUnit builds one instance per test, so no two tests
        /// share a database file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly SQLiteApplicationStorage storage;
        /// <summary>
        /// Parent of every answer row; each detail row also carries its type and id.
        /// </summary>
        private readonly EntityParentInformation record;

        /// <summary>
        /// A question as the downloaded checklist defines it.
        /// </summary>
        private sealed class Question : IChecklistQuestion
        {
            public Question(int id, int? parent, ChecklistQuestionType type)
            {
                QuestionId = id;
                ParentQuestionId = parent;
                QuestionType = type;
            }

            public int QuestionId { get; }
            public int RootQuestionId => Root;
            public int? ParentQuestionId { get; }
            public ChecklistQuestionType QuestionType { get; }
            public string QuestionText => null;
            public string HelpText => null;
            public string Reference => null;
            /// <summary>
            /// Ordering follows the id, so questions sort as they are numbered.
            /// </summary>
            public int ListOrder => QuestionId;
        }

        public ChecklistValidationTests()
        {
            storage = new SQLiteApplicationStorage(path, "k", EmptySettingProvider.Instance);
            // Set before the Save below, which reaches storage through this context.
            Repository.Context = storage;
            var inspection = new RecordEntity { WorkflowEntityName = "Inspection", WorkflowEntityStateName = "Draft", Title = "Site", Active = true };
            inspection.Save();
            // Uses the RecordId assigned by Save, so the record must be saved first.
            record = EntityParentUtilities.CreateParentInformation(EntityParentUtilities.GetParentType<RecordEntity>(), inspection.RecordId);
        }

        public void Dispose()
        {
            // Storage is closed before its file is deleted.
            storage.Dispose();
            File.Delete(path);
        }

        /// <summary>
        /// Stores one answer under the record with the same "Checklist"/"Answer" names Bind gives
        /// the controller, so the controller finds it. A field left null is unanswered: Answer(5)
        /// makes a row with no score.
        /// </summary>
        private RelationshipEntity Answer(int questionId, int? yesNo = null, int? score = null, string text = null)
        {
            var answer = new ChecklistAnswer { QuestionId = questionId, YesNoOther = yesNo, Score = score, Text = text };
            var relationship = AnswerUtilities.CreateNewAnswerRelationship(record, "Checklist", "Answer", answer);
            Assert.True(relationship.Save());
            return relationship;
        }

        /// <summary>
        /// Adds a relationship under another relationship, still tied to the record. The
        /// relationship name is the entity name plus "s", so "Finding" gives "Findings". Calls can
        /// nest: Detail(Detail(a, "Finding"), "Task") puts a Task under a Finding under the answer.
        /// </summary>
        private RelationshipEntity Detail(RelationshipEntity parent, string entityName)
        {
            var parentInfo = EntityParentUtilities.CreateParentInformation(EntityParentUtilities.GetParentType<RelationshipEntity>(), parent.RelationshipId, record.ParentType, record.ParentId);
            var detail = RelationshipController.CreateNewRelationship(parentInfo, entityName + "s", entityName);
            detail.Valid = true;
            Assert.True(detail.Save());
            return detail;
        }

        private MultiAnswerController Bind(ChecklistSettings settings, params Question[] questions)
        {
            var controller = new MultiAnswerController { ParentType = record.ParentType, ParentId = record.ParentId, RelationshipName = "Checklist", RelationshipEntityName = "Answer" };
            // The root category is prepended, so callers pass only the questions below it.
            controller.DataBind(Root, settings, new[] { new Question(Root, null, ChecklistQuestionType.Category) }.Concat(questions));
            return controller;
        }

        private static int[] Invalid(MultiAnswerController controller)
        {
            System.Collections.Generic.IEnumerable<IChecklistQuestion> invalid;
            // The question ids come back in the order Validate yields them.
            controller.Validate(out invalid);
            return invalid.Select(q => q.QuestionId).ToArray();
        }

        [Fact]
        public void AllQuestionsRequireAnswerFailsUntilEveryQuestionIsAnswered()
        {
            var settings = new ChecklistSettings { ValidationRequirementsCodes = new[] { ValidationRequirements.ALLQUESTIONREQUIREANSWER } };
            Answer(2, yesNo: 0);
            Answer(4, text: "Fenced");
            var score = Answer(5);
            var controller = Bind(settings,
                new Question(2, Root, ChecklistQuestionType.YesNo),
                new Question(3, Root, ChecklistQuestionType.Category),
                new Question(4, 3, ChecklistQuestionType.Text),
                new Question(5, 3, ChecklistQuestionType.Score));
            var checklistRules = settings.GetChecklistValidationRequirements().ToList();

            // Only category 3 is expected. It is the parent of question 5, whose row has no score.
            // Neither 5 itself nor the root is listed.
            Assert.Equal(new[] { 3 }, Invalid(controller));
            // The checklist-level rules come from the same settings and are checked separately
            // against the controller's question information.
            Assert.Contains(checklistRules, r => !r.Validate(controller.ChecklistQuestionInfomation));

            // A score of 0 still counts as an answer.
            AnswerUtilities.UpdateAnswerRelationshipData(score, new ChecklistAnswer { QuestionId = 5, Score = 0 });
            Assert.True(score.Save());
            // Without Rebind the controller would keep the answers it read at DataBind.
            controller.Rebind(Root);

            Assert.Empty(Invalid(controller));
            Assert.All(checklistRules, r => Assert.True(r.Validate(controller.ChecklistQuestionInfomation)));
        }

        [Fact]
        public void NegativeAnswerRequiresBothAFindingAndAnAction()
        {
            var settings = new ChecklistSettings { ValidationRequirementsCodes = new[] { ValidationRequirements.NEGATIVEANSWERREQUIREFINDING, ValidationRequirements.NEGATIVEANSWERREQUIREACTION } };
            Detail(Answer(2, yesNo: 0), "Finding");
            Detail(Answer(3, yesNo: 0), "Task");
            // Question 4's Task hangs under its Finding, not directly under the answer.
            Detail(Detail(Answer(4, yesNo: 0), "Finding"), "Task");
            Answer(5, yesNo: 1);
            // Range(2, 5) yields ids 2 to 6, all yes/no under the root.
            var questions = Enumerable.Range(2, 5).Select(id => new Question(id, Root, ChecklistQuestionType.YesNo)).ToArray();

            // 2 lacks an action, 3 a finding; 4 has an action through its finding; the positive
            // answer 5 and the unanswered 6 need neither.
            Assert.Equal(new[] { 2, 3 }, Invalid(Bind(settings, questions)));
        }
    }
}
