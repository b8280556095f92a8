/*
 * Shows the checklist questions under one category and lets the user answer them one at a time, in
 * bulk, or through a filtered view. OnCreateView finds the views, adds a ChecklistLevelControl in
 * code and attaches every click handler. OnActivityCreated runs afterwards and fills in the host
 * ChecklistLevelActivity and the Category whose id is on top of the activity's navigation stack.
 * The handlers rely on those two values being set. Every save goes through the activity's
 * MultiAnswerController, and the progress text is then recomputed under the activity's
 * CurrentFilter. Category clicks and answer-details clicks from the control are raised again to
 * this fragment's own subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Widget;
using Android.Support.V4.App;
using Android.OS;
using Android.Views;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Droid.Controls.Widget;
using PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist;
using Android.Support.V7.App;
using Android.Text.Method;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views.InputMethods;
using PrineVan.Mobile.Droid.Activities.Form;
using PrineVan.Mobile.Droid.Controls;
using YesNoResponse = PrineVan.Mobile.Core.Data.Checklist.ChecklistAnswer.YesNoAnswer;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public class ChecklistLevelListFragment : Fragment
    {
        /// <summary>
        /// The tag is "X:" followed by the upper-cased class name.
        /// </summary>
        public static readonly string TAG = "X:" + typeof(ChecklistLevelListFragment).Name.ToUpper();
        /// <summary>
        /// Forwards the inner control's CategoryClicked with the same sender and arguments. The
        /// backing field below is what ChecklistLevelControl_CategoryClicked invokes.
        /// </summary>
        public event EventHandler<ViewHolderEventArgs<QuestionEntity>> CategoryClicked
        {
            add { categoryClicked += value; }
            remove { categoryClicked -= value; }
        }

        private EventHandler<ViewHolderEventArgs<QuestionEntity>> categoryClicked;
        /// <summary>
        /// Unlike categoryClicked, this backing field is protected, so derived fragments can invoke
        /// or inspect it directly.
        /// </summary>
        protected EventHandler<ViewHolderEventArgs<IChecklistQuestion>> answerDetailsClicked;
        public event EventHandler<ViewHolderEventArgs<IChecklistQuestion>> AnswerDetailsClicked
        {
            add { answerDetailsClicked += value; }
            remove { answerDetailsClicked -= value; }
        }

        /// <summary>
        /// Set only in OnActivityCreated, and only when the host activity is a
        /// ChecklistLevelActivity. Until then it is null.
        /// </summary>
        protected ChecklistLevelActivity ChecklistLevelActivity { get; private set; }
        /// <summary>
        /// Loaded from the id on top of the activity's navigation stack. It stays null when the
        /// stack is empty or the repository finds no entity.
        /// </summary>
        protected QuestionEntity Category { get; private set; }
        protected LinearLayout CategoryLayout { get; private set; }
        protected ChecklistLevelControl ChecklistLevelControl { get; private set; }
        protected TextView CategoryTextTextView { get; private set; }
        protected TextView CategoryProgressTextView { get; private set; }
        protected LinearLayout BulkAnswerLayout { get; private set; }
        protected LinearLayout BulkAnswerScoreLayout { get; private set; }
        protected LinearLayout BulkAnswerTextLayout { get; private set; }
        protected LinearLayout BulkAnswerYesNoLayout { get; private set; }
        protected ImageView AnswerYesControl { get; private set; }
        protected ImageView AnswerNoControl { get; private set; }
        protected ImageView AnswerNAControl { get; private set; }
        protected Spinner AnswerScoreControl { get; private set; }
        protected ImageView AnswerTextControl { get; private set; }
        protected LinearLayout QuestionsLayout { get; private set; }
        protected LinearLayout FilterControl { get; private set; }
        protected RotatedTextView FilterTextControl { get; private set; }
        /// <summary>
        /// Created only when bulk answering is allowed and the settings have a Scores list.
        /// Position 0 is a blank placeholder, followed by the scores sorted by Value, then an
        /// optional N/A entry.
        /// </summary>
        protected ArrayAdapter<string> ScoreAdapter { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflate the layout for this fragment.
            View view = inflater.Inflate(Resource.Layout.checklist_question_list_fragment, container, false);

            CategoryLayout = view.FindViewById<LinearLayout>(Resource.Id.CategoryLayout);
            CategoryTextTextView = view.FindViewById<TextView>(Resource.Id.CategoryTextTextView);
            CategoryProgressTextView = view.FindViewById<TextView>(Resource.Id.CategoryProgressTextView);
            BulkAnswerLayout = view.FindViewById<LinearLayout>(Resource.Id.BulkAnswerLayout);
            BulkAnswerScoreLayout = view.FindViewById<LinearLayout>(Resource.Id.BulkAnswerScoreLayout);
            BulkAnswerTextLayout = view.FindViewById<LinearLayout>(Resource.Id.BulkAnswerTextLayout);
            BulkAnswerYesNoLayout = view.FindViewById<LinearLayout>(Resource.Id.BulkAnswerYesNoLayout);
            AnswerYesControl = view.FindViewById<ImageView>(Resource.Id.AnswerYesControl);
            AnswerNoControl = view.FindViewById<ImageView>(Resource.Id.AnswerNoControl);
            AnswerNAControl = view.FindViewById<ImageView>(Resource.Id.AnswerNAControl);
            AnswerScoreControl = view.FindViewById<Spinner>(Resource.Id.AnswerScoreControl);
            AnswerTextControl = view.FindViewById<ImageView>(Resource.Id.AnswerTextControl);
            QuestionsLayout = view.FindViewById<LinearLayout>(Resource.Id.QuestionsLayout);
            FilterControl = view.FindViewById<LinearLayout>(Resource.Id.FilterControl);
            FilterTextControl = view.FindViewById<RotatedTextView>(Resource.Id.FilterTextControl);

            // The control is built in code here but bound later in OnActivityCreated, because
            // Category and the checklist settings come from the activity.
            ChecklistLevelControl = new ChecklistLevelControl(Context);
            ChecklistLevelControl.QuestionsInitiallyExpanded = true;
            ChecklistLevelControl.QuestionsHorizontallyCentered = true;
            ChecklistLevelControl.CategoryClicked += ChecklistLevelControl_CategoryClicked;
            ChecklistLevelControl.QuestionAnswered += ChecklistLevelControl_QuestionAnswered;
            ChecklistLevelControl.AnswerDetailsClicked += ChecklistLevelControl_AnswerDetailsClicked;
            // The category header hides when the question list scrolls down and shows again once
            // the top item is visible.
            ChecklistLevelControl.ScrolledDown += (a, b) => { CategoryLayout.SetVisible(false, true); };
            ChecklistLevelControl.TopItemVisible += (a, b) => { CategoryLayout.SetVisible(true, true); };
            QuestionsLayout.AddView(ChecklistLevelControl);

            // Each yes/no/other button builds an answer that carries only that value and passes it
            // to BulkAnswer. The task is continued with an empty action instead of being awaited
            // in the click handler.
            AnswerYesControl.Click += (a, b) =>
            {
                var answer = new ChecklistAnswer { YesNoOther = (int)YesNoResponse.Yes };
                BulkAnswer(answer, ChecklistQuestionType.YesNo).ContinueWith(t => { });
            };

            AnswerNoControl.Click += (a, b) =>
            {
                var answer = new ChecklistAnswer { YesNoOther = (int)YesNoResponse.No };
                BulkAnswer(answer, ChecklistQuestionType.YesNo).ContinueWith(t => { });
            };

            AnswerNAControl.Click += (a, b) =>
            {
                var answer = new ChecklistAnswer { YesNoOther = (int)YesNoResponse.Other };
                BulkAnswer(answer, ChecklistQuestionType.YesNo).ContinueWith(t => { });
            };

            // Text bulk answers ask for the text in a full-width dialog. Nothing is saved when the
            // input is empty.
            AnswerTextControl.Click += (a, b) =>
            {
                View answerDialogContentView = LayoutInflater.Inflate(Resource.Layout.generic_edittext_dialog, null);
                AlertDialog.Builder alertBuilder = new AlertDialog.Builder(Context);
                alertBuilder.SetView(answerDialogContentView);

                TextView titleView = answerDialogContentView.FindViewById<TextView>(Android.Resource.Id.Title);
                EditText inputView = answerDialogContentView.FindViewById<EditText>(Android.Resource.Id.Input);

                // Text to be entered for all
                titleView.SetText(Resource.String.text);

                // The same input method manager forces the keyboard open before the dialog appears
                // and hides it again when OK is pressed.
                InputMethodManager inputMethodManager = (InputMethodManager)Context.GetSystemService(Android.Content.Context.InputMethodService);
                alertBuilder.SetPositiveButton(Resource.String.ok, (sender, e) =>
                {
                    if (!String.IsNullOrEmpty(inputView.Text))
                    {
                        var answer = new ChecklistAnswer { Text = inputView.Text };
                        BulkAnswer(answer, ChecklistQuestionType.Text).ContinueWith(t => { });
                    }

                    // The keyboard is hidden whether or not any text was entered.
                    inputMethodManager.HideSoftInputFromWindow(inputView.WindowToken, 0);
                });

                // This must be before the dialog is shown
                //  otherwise the Show Soft Input dialog overrides it.
                inputMethodManager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);

                var inputDialog = alertBuilder.Create();
                inputDialog.Show();

                //Set the width to be full width
                var wmlp = new WindowManagerLayoutParams();
                // The dialog's current window attributes are copied after Show and then written
                // back with a match-parent width.
                wmlp.CopyFrom(inputDialog.Window.Attributes);
                wmlp.Width = ViewGroup.LayoutParams.MatchParent;
                wmlp.Height = ViewGroup.LayoutParams.WrapContent;
                inputDialog.Window.Attributes = wmlp;
            };

            // Positions follow the adapter built in OnActivityCreated. Position 0 is the
            // placeholder and does nothing. When IncludeNAForScore is set, the last position sends
            // Score -1. Every other position picks a score by index minus one. Example: scores
            // with values 1, 2 and 3 plus N/A give a count of 5. Position 4 sends -1, and position
            // 2 selects ElementAt(1), the ScoreID of value 2.
            AnswerScoreControl.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs args) =>
            {
                var settings = ChecklistLevelActivity.MultiAnswerController.ChecklistSettings;
                if (settings.IncludeNAForScore && args.Position == ScoreAdapter.Count - 1)
                {
                    var answer = new ChecklistAnswer { Score = -1 };
                    BulkAnswer(answer, ChecklistQuestionType.Score).ContinueWith(t => { });
                    // The spinner returns to the placeholder so the same score can be chosen
                    // again. This handler ignores position 0, so the reset sends no answer.
                    AnswerScoreControl.SetSelection(0, false);
                }
                else if (args.Position > 0)
                {
                    // The sort must match the order used to fill the adapter, otherwise the
                    // position would map to the wrong score.
                    var score = settings.Scores.OrderBy(s => s.Value).ElementAt(args.Position - 1);
                    var answer = new ChecklistAnswer { Score = score.ScoreID };
                    BulkAnswer(answer, ChecklistQuestionType.Score).ContinueWith(t => { });
                    AnswerScoreControl.SetSelection(0, false);
                }
            };

            FilterControl.Click += (a, b) =>
            {
                // The order of these items is the index order that Filter_Click maps to filters 0
                // through 4.
                var items = new string[] { Resources.GetString(Resource.String.view_all), Resources.GetString(Resource.String.view_incomplete), Resources.GetString(Resource.String.view_yes), Resources.GetString(Resource.String.view_no), Resources.GetString(Resource.String.view_other) };
                var filterDialog = new AlertDialog.Builder(Context).SetItems(items.ToArray(), Filter_Click);
                filterDialog.Show();
            };

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Runs after OnCreateView, so every view property used below is already assigned.
            base.OnActivityCreated(savedInstanceState);

            // Activity should never be null.
            if (Activity is ChecklistLevelActivity)
            {
                ChecklistLevelActivity = Activity as ChecklistLevelActivity;

                if (ChecklistLevelActivity.NavigationCategoryIdStack != null
                    && ChecklistLevelActivity.NavigationCategoryIdStack.Any())
                {
                    // Peek reads the current category without removing it from the navigation
                    // stack.
                    Category = Repository.GetSingle<QuestionEntity, int>(ChecklistLevelActivity.NavigationCategoryIdStack.Peek());

                    if (Category != null)
                    {
                        CategoryTextTextView.Text = Category.QuestionText;
                        CategoryProgressTextView.Text = ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation.GetChecklistProgressString
                        (
                            source: Category.QuestionId,
                            checklistSettings: ChecklistLevelActivity.MultiAnswerController.ChecklistSettings,
                            filter: ChecklistLevelActivity.CurrentFilter
                        );

                        // The validation mode is copied from the activity before the control is
                        // bound.
                        ChecklistLevelControl.ValidationModeEnabled = ChecklistLevelActivity.ValidationModeEnabled;

                        // The control receives the controller's whole question list, cast to
                        // QuestionEntity, together with this category's id as the source and the
                        // current filter.
                        ChecklistLevelControl.DataBind
                        (
                            source: Category.QuestionId,
                            checklistSettings: ChecklistLevelActivity.MultiAnswerController.ChecklistSettings,
                            data: ChecklistLevelActivity.MultiAnswerController.Questions.Cast<QuestionEntity>(),
                            checklistQuestionInformation: ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation,
                            filter: ChecklistLevelActivity.CurrentFilter
                        );
                    }

                    // The filter button shows a highlighted background with white text while any
                    // filter other than None is active, and blue styling otherwise. Filter_Click
                    // repeats the same styling.
                    bool isFiltered = ChecklistLevelActivity.CurrentFilter != ChecklistQuestionFilters.None;
                    FilterControl.SetBackgroundResource(isFiltered ? Resource.Drawable.vellip_image_view_bg_selector : Resource.Drawable.vellip_image_view_bg_blue_selector);
                    FilterTextControl.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, isFiltered ? Resource.Color.white : Resource.Color.vell_blue)));

                    // Bulk answering is a checklist-wide setting. Within it, only the sub-layout
                    // that matches the category's BulkAnswerQuestionType is shown.
                    if (ChecklistLevelActivity.MultiAnswerController.ChecklistSettings.AllowBulkAnswer)
                    {
                        var settings = ChecklistLevelActivity.MultiAnswerController.ChecklistSettings;

                        if (Category != null)
                        {
                            var bulkAnswerType = Category.BulkAnswerQuestionType;

                            BulkAnswerYesNoLayout.SetVisible(bulkAnswerType == ChecklistQuestionType.YesNo);
                            BulkAnswerTextLayout.SetVisible(bulkAnswerType == ChecklistQuestionType.Text);
                            BulkAnswerScoreLayout.SetVisible(bulkAnswerType == ChecklistQuestionType.Score);
                        }

                        // The N/A button for yes/no answers appears only when the settings include
                        // it.
                        AnswerNAControl.SetVisible(settings.IncludeNaForYesNo);

                        if (settings.Scores != null)
                        {
                            // The leading empty entry keeps the spinner on a neutral item, so no
                            // score is answered when the adapter is first set.
                            var scoreAnswers = new List<string> { string.Empty };
                            scoreAnswers.AddRange(settings.Scores.OrderBy(s => s.Value).Select(s => string.Format("{0} - {1}", s.Value, s.Text)));
                            if (settings.IncludeNAForScore)
                            {
                                scoreAnswers.Add(Resources.GetString(Resource.String.not_applicable_abbr));
                            }

                            ScoreAdapter = new ArrayAdapter<string>(Context, Resource.Layout.spinner_item_light, scoreAnswers);
                            AnswerScoreControl.Adapter = ScoreAdapter;
                            AnswerScoreControl.SetSelection(0, false);
                        }
                    }
                    else
                    {
                        // This branch runs only when the navigation stack has entries. With an
                        // empty stack the bulk layout keeps its inflated visibility.
                        BulkAnswerLayout.SetVisible(false);
                    }
                }
            }
        }

        /// <summary>
        /// Re-raises the control's event only when someone has subscribed.
        /// </summary>
        private void ChecklistLevelControl_CategoryClicked(object sender, ViewHolderEventArgs<QuestionEntity> e)
        {
            if (categoryClicked != null)
            {
                categoryClicked(sender, e);
            }
        }

        private void ChecklistLevelControl_AnswerDetailsClicked(object sender, ViewHolderEventArgs<IChecklistQuestion> e)
        {
            if (answerDetailsClicked != null)
            {
                answerDetailsClicked(sender, e);
            }
        }

        /// <summary>
        /// Saves a single answer through the controller, passing true as the second argument. Only
        /// a successful save refreshes the progress text. Category is used here without a null
        /// check.
        /// </summary>
        private void ChecklistLevelControl_QuestionAnswered(object sender, ViewHolderEventArgs<ChecklistAnswer> e)
        {
            if (ChecklistLevelActivity.MultiAnswerController.SaveChecklistAnswer(e.Item, true))
            {
                CategoryProgressTextView.Text = ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation.GetChecklistProgressString
                (
                    source: Category.QuestionId,
                    checklistSettings: ChecklistLevelActivity.MultiAnswerController.ChecklistSettings,
                    filter: ChecklistLevelActivity.CurrentFilter
                );
            }
        }

        /// <summary>
        /// The Which index matches the item order built in the FilterControl click handler. Index
        /// 0, or any index not listed, clears the filter.
        /// </summary>
        private void Filter_Click(object sender, DialogClickEventArgs e)
        {
            bool isFiltered = true;
            ChecklistQuestionFilters filter;

            switch (e.Which)
            {
                case 1:
                    filter = ChecklistQuestionFilters.Incompleted;
                    break;

                case 2:
                    filter = ChecklistQuestionFilters.Yes;
                    break;

                case 3:
                    filter = ChecklistQuestionFilters.No;
                    break;

                case 4:
                    filter = ChecklistQuestionFilters.NotApplicable;
                    break;

                case 0:
                default:
                    filter = ChecklistQuestionFilters.None;
                    isFiltered = false;
                    break;
            }

            FilterControl.SetBackgroundResource(isFiltered ? Resource.Drawable.vellip_image_view_bg_selector : Resource.Drawable.vellip_image_view_bg_blue_selector);
            FilterTextControl.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, isFiltered ? Resource.Color.white : Resource.Color.vell_blue)));

            // The filter is stored on the activity, which OnActivityCreated and BulkAnswer read
            // when binding and computing progress.
            ChecklistLevelActivity.CurrentFilter = filter;
            // The category header is forced visible before the list is rebound.
            CategoryLayout.SetVisible(true, true);
            CategoryProgressTextView.Text = ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation.GetChecklistProgressString
            (
                source: Category.QuestionId,
                checklistSettings: ChecklistLevelActivity.MultiAnswerController.ChecklistSettings,
                filter: ChecklistLevelActivity.CurrentFilter
            );

            ChecklistLevelControl.Rebind(ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation, ChecklistLevelActivity.CurrentFilter);
        }

        /// <summary>
        /// Does nothing unless the activity, controller, category and answer are all present. It
        /// awaits BulkAnswerCategory for this category and answer type. Only a true result
        /// refreshes the progress text and rebinds the control under the current filter.
        /// </summary>
        private async System.Threading.Tasks.Task BulkAnswer(ChecklistAnswer answer, ChecklistQuestionType targetType)
        {
            if (ChecklistLevelActivity != null && ChecklistLevelActivity.MultiAnswerController != null && Category != null && answer != null)
            {
                var completed = await ChecklistLevelActivity.MultiAnswerController.BulkAnswerCategory(Category.QuestionId, targetType, answer);
                if (completed)
                {
                    CategoryProgressTextView.Text = ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation.GetChecklistProgressString
                    (
                        source: Category.QuestionId,
                        checklistSettings: ChecklistLevelActivity.MultiAnswerController.ChecklistSettings,
                        filter: ChecklistLevelActivity.CurrentFilter
                    );

                    ChecklistLevelControl.Rebind(ChecklistLevelActivity.MultiAnswerController.ChecklistQuestionInfomation, ChecklistLevelActivity.CurrentFilter);
                }
            }
        }
    }
}
