/*
 * Base class for one checklist answer row. The constructor stores the question, settings and
 * answer info, sets up CurrentAnswer, then calls Create. Create inflates the subclass layout,
 * wires the help tooltip, the reference prompt and the add-details button, calls OnCreate, adds
 * the view, runs the first DataBindAnswer, and then calls OnCreated. A subclass reports a user
 * edit through UpdateAnswer(answer, true), which raises QuestionAnswered. Outside updates arrive
 * through IAnswerTypeControl.UpdateAnswer as non-explicit changes, which rebind the view and raise
 * no event.
 */
using System;
using Android.Content;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.UI.Prompt;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Droid.Controls.Prompt;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder
{
    internal abstract class BaseAnswerTypeControl : LinearLayout, IAnswerTypeControl
    {
        // events
        protected EventHandler<ViewHolderEventArgs<ChecklistAnswer>> questionAnswered;
        /// <summary>
        /// Raised only by the add-details click handler in Create, carrying the question rather
        /// than the answer.
        /// </summary>
        protected EventHandler<ViewHolderEventArgs<IChecklistQuestion>> answerDetailsClicked;

        // fields
        private bool answerDetailsRequired;

        // subclass details
        protected abstract int AnswerTypeViewLayoutId { get; }
        /// <summary>
        /// Must push CurrentAnswer into the controls that the subclass found in OnCreate. It runs
        /// once in Create and again for each non-explicit update.
        /// </summary>
        protected abstract void DataBindAnswer();

        // events
        public event EventHandler<ViewHolderEventArgs<ChecklistAnswer>> QuestionAnswered
        {
            add { this.questionAnswered += value; }
            remove { this.questionAnswered -= value; }
        }

        public event EventHandler<ViewHolderEventArgs<IChecklistQuestion>> AnswerDetailsClicked
        {
            add { this.answerDetailsClicked += value; }
            remove { this.answerDetailsClicked -= value; }
        }

        // properties
        protected IChecklistQuestion Question { get; private set; }
        protected ChecklistSettings ChecklistSettings { get; private set; }
        protected ChecklistQuestionInformation.AnswerInformation AnswerInfo { get; private set; }
        protected ChecklistAnswer CurrentAnswer { get; set; }
        protected LinearLayout AnswerAddDetailsContainer { get; private set; }
        protected TextView AnswerAddDetails { get; private set; }

        public bool AnswerDetailsRequired
        {
            get { return this.answerDetailsRequired; }
            // Relies on AnswerAddDetailsContainer and AnswerAddDetails, which Create assigns
            // inside the constructor. The button turns blue with white text when details are
            // required, and gray with black text when they are not.
            set
            {
                this.answerDetailsRequired = value;

                // update the button's colors
                this.AnswerAddDetailsContainer.Background = ContextCompat.GetDrawable(this.Context, answerDetailsRequired ? Resource.Drawable.blue_button : Resource.Drawable.gray_button);
                this.AnswerAddDetails.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this.Context, answerDetailsRequired ? Resource.Color.white : Resource.Color.black)));
            }
        }

        public BaseAnswerTypeControl(Context context, IChecklistQuestion question, ChecklistSettings checklistSettings, ChecklistQuestionInformation.AnswerInformation answerInfo) : base(context)
        {
            this.Question = question;
            this.ChecklistSettings = checklistSettings;
            this.AnswerInfo = answerInfo;

            // With no stored answer, the control starts from a new answer tied to this question's
            // id. Otherwise it works on the object returned by Clone(true) and never assigns
            // answerInfo.Answer itself.
            this.CurrentAnswer = answerInfo.Answer == null ? new ChecklistAnswer() { QuestionId = question.QuestionId } : answerInfo.Answer.Clone(true);

            // Create runs from the base constructor, so the subclass's AnswerTypeViewLayoutId,
            // OnCreate, DataBindAnswer and OnCreated run before the subclass constructor body.
            // They must not depend on anything that body sets.
            Create();
        }

        protected void Create()
        {
            this.SetOnClickListener(new ClickInterceptor());

            // The view is inflated with no parent. Its layout parameters are supplied later, when
            // AddView adds it as full width and wrap height.
            var view = ((LayoutInflater)this.Context.GetSystemService(Context.LayoutInflaterService)).Inflate(AnswerTypeViewLayoutId, null);

            // Get controls
            var questionHelpContainer = view.FindViewById<View>(Resource.Id.question_help_container);
            var helpView = view.FindViewById<ImageView>(Resource.Id.question_item_help_view);
            var referenceView = view.FindViewById<ImageView>(Resource.Id.question_help_reference_view);

            this.AnswerAddDetailsContainer = view.FindViewById<LinearLayout>(Resource.Id.answer_add_details_container);
            this.AnswerAddDetails = view.FindViewById<TextView>(Resource.Id.answer_add_details);

            // Configure controls
            helpView.SetVisible(!string.IsNullOrEmpty(Question.HelpText), true);
            referenceView.SetVisible(!string.IsNullOrEmpty(Question.Reference), true);
            // When details already exist, the button label switches to the view-details text.
            // Otherwise the label keeps whatever the layout defines.
            if (this.AnswerInfo.HasDetails)
            {
                this.AnswerAddDetails.Text = this.Resources.GetString(Resource.String.checklist_field_view_details);
            }

            // Set help containers visibility
            questionHelpContainer.SetVisible(helpView.IsVisible() || referenceView.IsVisible(), true);

            // The tooltip is built once, anchored to the help icon, and shown again on each tap.
            var tooltipBuilder = new AndroidTooltipBuilder(base.Context)
                .SetAnchor(helpView, GravityFlags.Top | GravityFlags.Right)
                .SetText(Question.HelpText);

            helpView.Click += (a, b) => tooltipBuilder.Show();

            referenceView.Click += (a, b) =>
                {
                    var builder = new AndroidPromptBuilder();

                    var okayButton = PromptButton.CreateButton(this.Resources.GetString(Resource.String.ok), PromptButtonStyle.Ok);

                    // The button's action is empty. The prompt only displays the question's
                    // reference text under a fixed title.
                    okayButton.ButtonClicked = () =>
                    {
                    };

                    builder.BuildFormPrompt(this.Resources.GetString(Resource.String.checklist_reference), Question.Reference, new PromptButton[] { okayButton }, PrineVan.Mobile.Core.UI.Prompt.PromptStyle.Normal).Display();
                };

            this.AnswerAddDetails.Click += (a, b) =>
                {
                    // Without subscribers the delegate field is null, so the field is checked
                    // before it is invoked.
                    if (this.answerDetailsClicked != null)
                    {
                        this.answerDetailsClicked(this, new ViewHolderEventArgs<IChecklistQuestion>(this.Question));
                    }
                };

            // Do extra work for subclass
            OnCreate(view);

            // Add the view
            this.AddView(view, new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));

            // Data bind the view
            DataBindAnswer();

            // Do extra work for subclass
            OnCreated(view);
        }

        /// <summary>
        /// Runs before the view is added and before the first DataBindAnswer. This is where a
        /// subclass must find its controls, because DataBindAnswer uses them right afterwards.
        /// </summary>
        protected virtual void OnCreate(View view)
        {
        }

        /// <summary>
        /// Runs after the first DataBindAnswer. Handlers attached here are therefore not triggered
        /// by the initial binding.
        /// </summary>
        protected virtual void OnCreated(View view)
        {
        }

        void IAnswerTypeControl.UpdateAnswer(ChecklistAnswer answer)
        {
            // Outside updates count as non-explicit. No QuestionAnswered event is raised, and the
            // base OnAnswerUpdated rebinds the view.
            this.UpdateAnswer(answer, false);
        }

        /// <summary>
        /// For a user edit (explicitChange true), subscribers get QuestionAnswered first and
        /// OnAnswerUpdated runs after. For a non-explicit update only OnAnswerUpdated runs.
        /// </summary>
        protected void UpdateAnswer(ChecklistAnswer answer, bool explicitChange)
        {
            this.CurrentAnswer = answer;

            if (explicitChange && this.questionAnswered != null)
            {
                this.questionAnswered(this, new ViewHolderEventArgs<ChecklistAnswer>(answer));
            }

            OnAnswerUpdated(explicitChange);
        }

        /// <summary>
        /// Explicit changes are not rebound here, because the control already shows what the user
        /// entered.
        /// </summary>
        protected virtual void OnAnswerUpdated(bool explicitChange)
        {
            /*
             * This is not an explicit change, so the control might not be visible. We
             * need to manually update the control.
             */
            if (!explicitChange)
            {
                DataBindAnswer();
            }
        }

        /// <summary>
        /// Set on the row itself in Create, so taps on the container area are consumed and do
        /// nothing.
        /// </summary>
        private class ClickInterceptor : Java.Lang.Object, IOnClickListener
        {
            public void OnClick(View v)
            {
                /*
                 * At no point will we ever want to click the surrounding view container, so
                 * we will make it so that it does absolutely nothing. Basically, this click
                 * interceptor covers the <include /> container that covers the actual control.
                 */
            }
        }
    }
}
