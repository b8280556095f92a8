/*
 * Shows and edits the detail fields of one checklist question's answer inside a
 * ChecklistLevelActivity. OnCreateView builds an empty scrollable vertical layout.
 * OnActivityCreated then finds or creates the answer's relationship entity, exposes the finding
 * and action requirements as configuration variables, and fills the layout with the containers a
 * RelationshipController builds. UpdateAnswerInfoAnswerDetails later validates those details and
 * copies the result into the shared answer information and the stored relationship entity, so it
 * depends on OnActivityCreated having set the activity and controller.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Configuration.Variables;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Platform.Configuration;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public class ChecklistAnswerDetailsFragment : Fragment
    {
        #region Properties
        protected ChecklistLevelActivity ChecklistLevelActivity { get; private set; }
        protected LinearLayout DetailsLayout { get; private set; }
        /// <summary>
        /// Key into the multi-answer controller's AnswersInformation dictionary that selects which
        /// answer this fragment edits.
        /// </summary>
        protected int QuestionId { get; private set; }
        /// <summary>
        /// Set only in OnActivityCreated when the host is a ChecklistLevelActivity, and null
        /// otherwise.
        /// </summary>
        protected RelationshipController Controller { get; private set; }
        #endregion

        #region Constructor
        public ChecklistAnswerDetailsFragment(int questionId)
        {
            this.QuestionId = questionId;
        }
        #endregion

        #region Methods
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The views are built in code; DetailsLayout is kept so that OnActivityCreated can add
            // the detail containers to it later.
            ScrollView scrollWrapper = new ScrollView(this.Context);
            this.DetailsLayout = new LinearLayout(this.Context);
            this.DetailsLayout.Orientation = Orientation.Vertical;
            scrollWrapper.AddView(this.DetailsLayout);

            return scrollWrapper;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // In any other host nothing is loaded, and both ChecklistLevelActivity and Controller
            // stay null.
            if (this.Activity is ChecklistLevelActivity)
            {
                this.ChecklistLevelActivity = (this.Activity as ChecklistLevelActivity);

                RelationshipEntity relationshipEntity = null;
                var checklistInfo = this.ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation;
                ChecklistQuestionInformation.AnswerInformation answerInformation = null;
                // If the question has no entry, answerInformation stays null. A new relationship
                // is still created below, but it is not linked to any answer information.
                if (checklistInfo.AnswersInformation.ContainsKey(this.QuestionId))
                {
                    answerInformation = checklistInfo.AnswersInformation[this.QuestionId];
                    if (answerInformation.RelationshipID.HasValue)
                    {
                        relationshipEntity = Repository.GetSingle<RelationshipEntity, int>(answerInformation.RelationshipID.Value);
                    }
                }

                // Reached when there is no entry, no RelationshipID, or the repository lookup gave
                // null.
                if (relationshipEntity == null)
                {
                    //Create Answer
                    ChecklistAnswer answer;
                    relationshipEntity = AnswerUtilities.CreateNewAnswer(
                        EntityParentUtilities.CreateParentInformation(
                            this.ChecklistLevelActivity.MultiAnswerController.ParentType,
                            this.ChecklistLevelActivity.MultiAnswerController.ParentId,
                            this.ChecklistLevelActivity.MultiAnswerController.RootParentType,
                            this.ChecklistLevelActivity.MultiAnswerController.RootParentId),
                        this.ChecklistLevelActivity.MultiAnswerController.RelationshipName,
                        this.ChecklistLevelActivity.MultiAnswerController.RelationshipEntityName,
                        this.QuestionId, out answer);

                    // The new entity is saved before its RelationshipId is copied into the answer
                    // information, so the answer refers to the stored relationship.
                    relationshipEntity.Save();

                    if (answerInformation != null)
                    {
                        answerInformation.RelationshipID = relationshipEntity.RelationshipId;
                        answerInformation.Answer = answer;
                    }
                }

                // Both flags stay false when there is no answer information.
                bool requireFinding = false;
                bool requireAction = false;

                if (answerInformation != null)
                {
                    requireFinding = AnswerUtilities.RequireFinding(answerInformation, this.ChecklistLevelActivity.MultiAnswerController.ChecklistSettings);
                    requireAction = AnswerUtilities.RequiresAction(answerInformation, this.ChecklistLevelActivity.MultiAnswerController.ChecklistSettings);
                }

                // The two flags are registered as #REQUIREFINDING and #REQUIREACTION in a local
                // context.
                ApplicationConfigurationContext applicationConfigurationContext = new ApplicationConfigurationContext();
                applicationConfigurationContext.RegisterVariable("#REQUIREFINDING", new RequireDetailedAnswerVariableProvider(requireFinding));
                applicationConfigurationContext.RegisterVariable("#REQUIREACTION", new RequireDetailedAnswerVariableProvider(requireAction));

                // The local context is combined with the activity's context, so the controller
                // sees these variables alongside the activity's own.
                CompositeConfigurationContext compositeConfigurationContext = new CompositeConfigurationContext(new IConfigurationContext[] { this.ChecklistLevelActivity.ConfigurationContext, applicationConfigurationContext });

                this.Controller = new RelationshipController(relationshipEntity, compositeConfigurationContext);

                // Only containers that are Android Views are added to the layout; any others are
                // skipped.
                foreach (var container in this.Controller.BuildChildContainers(this.ChecklistLevelActivity.ContainerBuilder, this.ChecklistLevelActivity.ChildContainers))
                {
                    if (container is View)
                    {
                        this.DetailsLayout.AddView(container as View);
                    }
                }

                // In validation mode, the freshly built fields are validated immediately.
                if (this.ChecklistLevelActivity.ValidationModeEnabled)
                {
                    this.Controller.Validate(false, false);
                }
            }
        }

        /// <summary>
        /// Call only after OnActivityCreated has run in a ChecklistLevelActivity; otherwise
        /// ChecklistLevelActivity and Controller are null.
        /// </summary>
        public void UpdateAnswerInfoAnswerDetails()
        {
            var checklistInfo = this.ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation;
            ChecklistQuestionInformation.AnswerInformation answerInformation = null;
            if (checklistInfo.AnswersInformation.ContainsKey(this.QuestionId))
            {
                answerInformation = checklistInfo.AnswersInformation[this.QuestionId];
                if (answerInformation != null)
                {
                    // The validation result is stored both on the answer information and on the
                    // relationship entity.
                    bool isValid = this.Controller.Validate(true, false);
                    answerInformation.HasFinding = AnswerUtilities.HasFindingViaRelationship(answerInformation);
                    answerInformation.HasAction = AnswerUtilities.HasActionViaRelationship(answerInformation);
                    // A finding or an action alone makes this true, and HasDetailsViaRelationship
                    // is asked only when both are false. For example, a finding gives true without
                    // that call.
                    answerInformation.HasDetails = answerInformation.HasFinding || answerInformation.HasAction || AnswerUtilities.HasDetailsViaRelationship(answerInformation);
                    answerInformation.HasValidDetails = isValid;

                    if (answerInformation.RelationshipID != null)
                    {
                        // The entity is reloaded, given the validation result, marked Dirty, and
                        // saved.
                        var relationShipEnity = Repository.GetSingle<RelationshipEntity, int>(answerInformation.RelationshipID.Value);
                        relationShipEnity.Valid = isValid;
                        relationShipEnity.Dirty = true;
                        relationShipEnity.Save();
                    }
                }
            }
        }
        #endregion        
    }
}
