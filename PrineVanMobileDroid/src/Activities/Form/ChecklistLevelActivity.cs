/*
 * Hosts a drill-down checklist screen in which a stack of category question ids decides which list
 * fragment is shown, and an answer-details fragment can temporarily replace the list. OnCreate
 * configures a MultiAnswerController from intent extras, loads the questions sharing the root
 * question id along with optional checklist settings JSON, then shows either a level list or the
 * details screen. Category taps push an id and show a new list. Back pops the stack, or saves and
 * closes the details screen, and once the stack is empty it finishes with the current question
 * filter. Activity and permission results go to the registered requester only when it claims the
 * request code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Mobile.Core.UI.Controller;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Droid.Controls.Form;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Activities.Form
{
    [Activity(ParentActivity = typeof(FormActivity))]
    public class ChecklistLevelActivity : BaseActivity, IFormActivity, IFormInnerActivity
    {
        public const string ACTIVITY_KEY = "ChecklistLevelActivity";

        protected override string ActivityKey { get { return ACTIVITY_KEY; } }

        /// <summary>
        /// Ids of opened categories, with the top as the current level. An empty stack while no
        /// details screen is showing means back leaves the activity.
        /// </summary>
        public Stack<int> NavigationCategoryIdStack { get; private set; }

        public MultiAnswerController MultiAnswerController { get; private set; }

        public IEnumerable<IContainer> ChildContainers { get; private set; }

        public IConfigurationContext ConfigurationContext { get; private set; }

        public IContainerBuilder ContainerBuilder { get; private set; }

        public bool ValidationModeEnabled { get; private set; }

        /// <summary>
        /// Whatever value this holds when the stack empties is returned to the caller in the
        /// "QuestionFilter" extra.
        /// </summary>
        public ChecklistQuestionFilters CurrentFilter { get; set; }

        /// <summary>
        /// True while the answer-details fragment replaces the list; HandleBackNavigation uses it
        /// to choose between popping the stack and closing that fragment.
        /// </summary>
        protected bool DisplayingAddDetailsScreen { get; private set; }

        protected ChecklistAnswerDetailsFragment CurrentAnswerDetailsFragment { get; private set; }

        /// <summary>
        /// Receives only results whose request code is in its RequestCodes; results for other codes
        /// are dropped.
        /// </summary>
        public IActivityResultRequester CurrentActivityResultRequester { get; set; }

        public IRequestPermissionsResultRequester CurrentRequestPermissionsResultRequester { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            NavigationCategoryIdStack = new Stack<int>();

            SetContentView(Resource.Layout.activity_checklist_container);

            var toolbar = (Android.Support.V7.Widget.Toolbar)FindViewById(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_close);

            ContainerBuilder = new AndroidContainerBuilder(this);

            if (Intent != null)
            {
                // The controller and all intent-driven state exist only when an intent is present.
                MultiAnswerController = new MultiAnswerController();
                MultiAnswerController.AnswerDetailsRequired += MultiAnswerController_AnswerDetailsRequired;
                MultiAnswerController.ParentType = Intent.GetStringExtra("ParentType");
                // -1 marks an id that was not supplied.
                MultiAnswerController.ParentId = Intent.GetIntExtra("ParentID", -1);
                MultiAnswerController.RootParentType = Intent.GetStringExtra("RootParentType");
                MultiAnswerController.RootParentId = Intent.GetIntExtra("RootParentID", -1);
                MultiAnswerController.RelationshipName = Intent.GetStringExtra("RelationshipName");
                MultiAnswerController.RelationshipEntityName = Intent.GetStringExtra("RelationshipEntityName");
                ValidationModeEnabled = Intent.GetBooleanExtra("ValidationModeEnabled", false);
                CurrentFilter = (ChecklistQuestionFilters)Intent.GetIntExtra("QuestionFilter", (int)ChecklistQuestionFilters.All);

                // The title comes from the root parent record, not the direct parent.
                var parentRecord = Repository.GetSingle<RecordEntity, int>(MultiAnswerController.RootParentId);
                if (parentRecord != null)
                {
                    SupportActionBar.Title = string.Format("{0} ({1})", parentRecord.GetWorkflowTitleString(), parentRecord.GetWorkflowStatusString());
                }

                ChildContainers = VelocityApplication.ApplicationItemsHolder.RetrieveItem<IEnumerable<IContainer>>("ChecklistChildContainers");
                ConfigurationContext = VelocityApplication.ApplicationItemsHolder.RetrieveItem<IConfigurationContext>("ChecklistConfigurationContext");

                // The parent question id is used first, and an answer-details id, if also
                // supplied, overrides it. Example: ParentQuestionID 12 and AnswerDetailsQuestionID
                // 30 bind with 30 and leave the stack as [12].
                int checklistLevelQuestionId = -1;
                int parentQuestionId = Intent.GetIntExtra("ParentQuestionID", -1);
                if (parentQuestionId >= 0)
                {
                    NavigationCategoryIdStack.Push(parentQuestionId);
                    checklistLevelQuestionId = parentQuestionId;
                }

                int answerDetailsQuestionId = Intent.GetIntExtra("AnswerDetailsQuestionID", -1);
                if (answerDetailsQuestionId >= 0)
                {
                    DisplayingAddDetailsScreen = true;
                    checklistLevelQuestionId = answerDetailsQuestionId;
                }

                ChecklistSettings checklistSettings = null;
                // With no settings id, null settings are passed to DataBind.
                int checklistSettingsId = Intent.GetIntExtra("ChecklistSettingsID", -1);
                if (checklistSettingsId >= 0)
                {
                    var entity = Repository.GetSingle<Hub.Orm.Entities.ChecklistSettingsEntity, int>(checklistSettingsId);
                    checklistSettings = JsonConvert.DeserializeObject<ChecklistSettings>(entity.ChecklistSettings);
                }

                var rootQuestionID = Intent.GetIntExtra("RootQuestionID", -1);
                // Only questions under the given root are loaded; without a root id, DataBind is
                // skipped entirely.
                if (rootQuestionID >= 0)
                {
                    var questions = Repository.GetCollection<QuestionEntity>(new EntityPredicateExpression<QuestionEntity>(q => q.RootQuestionId == rootQuestionID));
                    MultiAnswerController.DataBind(checklistLevelQuestionId, checklistSettings, questions);
                }

                // A non-empty stack takes priority: even when a details id was supplied, the flag
                // is reset and the list is shown instead. Add is used because the container starts
                // empty.
                if (NavigationCategoryIdStack.Any())
                {
                    DisplayingAddDetailsScreen = false;
                    SupportFragmentManager.BeginTransaction().Add(Resource.Id.fragmentChecklistContainer, CreateChecklistLevelFragment()).Commit();
                }
                else if (DisplayingAddDetailsScreen)
                {
                    CurrentAnswerDetailsFragment = new ChecklistAnswerDetailsFragment(answerDetailsQuestionId);
                    SupportFragmentManager.BeginTransaction()
                        .SetCustomAnimations(Resource.Animation.animation_forward_in, Resource.Animation.animation_forward_out)
                        .Replace(Resource.Id.fragmentChecklistContainer, CurrentAnswerDetailsFragment)
                        .Commit();
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            ProvideActivityResult(requestCode, resultCode, data);
            GC.Collect();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ProvideRequestPermissionsResult(requestCode, permissions, grantResults);
            GC.Collect();
        }

        public override void OnBackPressed()
        {
            HandleBackNavigation();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                HandleBackNavigation();
                return true;
            }
            return false;
        }

        private void HandleBackNavigation()
        {
            if (CurrentFocus != null)
            {
                CurrentFocus.ClearFocus();
            }

            // On a list level, the current category is popped. On the details screen, the details
            // are saved into the answer, the fragment is disposed, and the stack is left unchanged
            // so the level beneath shows again.
            if (!DisplayingAddDetailsScreen)
            {
                NavigationCategoryIdStack.Pop();
            }
            else
            {
                CurrentAnswerDetailsFragment.UpdateAnswerInfoAnswerDetails();
                CurrentAnswerDetailsFragment.Dispose();
                CurrentAnswerDetailsFragment = null;
                DisplayingAddDetailsScreen = false;
            }

            if (!DisplayingAddDetailsScreen)
            {
                // Example: stack [12, 40] pops to [12] and rebuilds level 12 with a backward
                // animation. Stack [12] pops to empty, returns the filter with Ok and finishes.
                // Details opened from OnCreate with an empty stack also finish here.
                if (NavigationCategoryIdStack.Any())
                {
                    SupportFragmentManager.BeginTransaction()
                        .SetCustomAnimations(Resource.Animation.in_from_left, Resource.Animation.out_to_right)
                        .Replace(Resource.Id.fragmentChecklistContainer, CreateChecklistLevelFragment())
                        .Commit();
                }
                else
                {
                    var intent = new Intent();
                    intent.PutExtra("QuestionFilter", (int)CurrentFilter);
                    SetResult(Result.Ok, intent);
                    ReturnToParentActivity();
                }
            }
        }

        private void ReturnToParentActivity()
        {
            Finish();
            OverridePendingTransition(Resource.Animation.in_from_left, Resource.Animation.out_to_right);
        }

        /// <summary>
        /// Pushes the tapped category and shows a fresh list fragment with the forward animation.
        /// </summary>
        void ChecklistLevelControl_CategoryClicked(object sender, ViewHolderEventArgs<QuestionEntity> e)
        {
            NavigationCategoryIdStack.Push(e.Item.QuestionId);
            SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations(Resource.Animation.animation_forward_in, Resource.Animation.animation_forward_out)
                .Replace(Resource.Id.fragmentChecklistContainer, CreateChecklistLevelFragment())
                .Commit();
        }

        /// <summary>
        /// One of two routes into the details screen, alongside the controller event below. Both
        /// set the flag before replacing, so back closes details instead of popping a category.
        /// </summary>
        private void ChecklistLevelControl_AnswerDetailsClicked(object sender, ViewHolderEventArgs<IChecklistQuestion> e)
        {
            DisplayingAddDetailsScreen = true;

            CurrentAnswerDetailsFragment = new ChecklistAnswerDetailsFragment(e.Item.QuestionId);
            SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations(Resource.Animation.animation_forward_in, Resource.Animation.animation_forward_out)
                .Replace(Resource.Id.fragmentChecklistContainer, CurrentAnswerDetailsFragment)
                .Commit();
        }

        void MultiAnswerController_AnswerDetailsRequired(object sender, ChecklistQuestionEventArgs e)
        {
            DisplayingAddDetailsScreen = true;

            CurrentAnswerDetailsFragment = new ChecklistAnswerDetailsFragment(e.QuestionId);
            SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations(Resource.Animation.animation_forward_in, Resource.Animation.animation_forward_out)
                .Replace(Resource.Id.fragmentChecklistContainer, CurrentAnswerDetailsFragment)
                .Commit();
        }

        /// <summary>
        /// List fragments created here get the tap handlers attached; without them, category and
        /// details taps would not reach this activity.
        /// </summary>
        private Android.Support.V4.App.Fragment CreateChecklistLevelFragment()
        {
            var fragment = new ChecklistLevelListFragment();
            fragment.CategoryClicked += ChecklistLevelControl_CategoryClicked;
            fragment.AnswerDetailsClicked += ChecklistLevelControl_AnswerDetailsClicked;

            return fragment;
        }

        private void ProvideActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Reads the property once, so the null check and the call use the same requester.
            var requester = CurrentActivityResultRequester;
            if (requester != null && requester.RequestCodes.Contains(requestCode))
            {
                requester.OnActivityResult(requestCode, resultCode, data);
            }
        }

        private void ProvideRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Same delivery rule as for activity results: only a requester whose RequestCodes
            // include this code receives it.
            var requester = CurrentRequestPermissionsResultRequester;
            if (requester != null && requester.RequestCodes.Contains(requestCode))
            {
                requester.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
    }
}
