/*
 * Yes/No answer row that uses three image views as choice buttons. Each click converts a
 * YesNoAnswer value to an int and stores it through SetBooleanAnswer. When that call returns true,
 * the control raises an explicit UpdateAnswer. The Not Applicable icon gets a handler only when
 * the settings allow it; otherwise it is hidden. Unlike the base class, every answer update
 * rebinds the icons, so the selected choice turns orange and the others turn gray.
 */
using System;
using Android.Content;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.Data.Checklist;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder
{
    internal class YesNoAnswerTypeControl : BaseAnswerTypeControl
    {
        protected override int AnswerTypeViewLayoutId { get { return Resource.Layout.checklist_question_answer_yesno; } }

        protected ImageView AnswerYesView { get; private set; }
        protected ImageView AnswerNoView { get; private set; }
        protected ImageView AnswerNaView { get; private set; }

        public YesNoAnswerTypeControl(Context context, IChecklistQuestion question, ChecklistSettings checklistSettings, ChecklistQuestionInformation.AnswerInformation answerInfo)
            : base(context, question, checklistSettings, answerInfo)
        {
        }

        protected override void OnCreate(View view)
        {
            base.OnCreate(view);

            this.AnswerYesView = view.FindViewById<ImageView>(Resource.Id.answer_yes);
            this.AnswerNoView = view.FindViewById<ImageView>(Resource.Id.answer_no);
            this.AnswerNaView = view.FindViewById<ImageView>(Resource.Id.answer_na);

            this.AnswerYesView.Click += (a, b) => 
                {
                    // Convert.ToInt32 takes the enum's underlying value. DataBindAnswer compares
                    // YesNoOther against the same conversion to decide which icon is highlighted.
                    if (AnswerUtilities.SetBooleanAnswer(this.CurrentAnswer, Convert.ToInt32(ChecklistAnswer.YesNoAnswer.Yes)))
                    {
                        UpdateAnswer(this.CurrentAnswer, true);
                    }
                };

            this.AnswerNoView.Click += (a, b) => 
                {
                    if (AnswerUtilities.SetBooleanAnswer(this.CurrentAnswer, Convert.ToInt32(ChecklistAnswer.YesNoAnswer.No)))
                    {
                        UpdateAnswer(this.CurrentAnswer, true);
                    }
                };

            /*
             * There is the setting that either allows NA to be selected for their YES / NO answers OR it only allows YES / NO.
             * Depending on the setting, we either configure for it or hide it completely.
             */
            if (this.ChecklistSettings.IncludeNaForYesNo)
            {
                // This handler is attached only when IncludeNaForYesNo is set. Otherwise the icon
                // is hidden and has no click handler.
                this.AnswerNaView.Click += (a, b) => 
                    {
                        if (AnswerUtilities.SetBooleanAnswer(this.CurrentAnswer, Convert.ToInt32(ChecklistAnswer.YesNoAnswer.NotApplicable)))
                        {
                            UpdateAnswer(this.CurrentAnswer, true);
                        }
                    };
            }
            else
            {
                this.AnswerNaView.SetVisible(false, true);
            }
        }

        /// <summary>
        /// The icons change only through DataBindAnswer, so this override rebinds on explicit
        /// clicks as well as on outside updates. Without it, a tap would store the answer but leave
        /// the icons unchanged.
        /// </summary>
        protected override void OnAnswerUpdated(bool explicitChange)
        {
            DataBindAnswer();
        }

        protected override void DataBindAnswer()
        {
            // Each icon is orange only when YesNoOther has a value equal to its own choice. A null
            // YesNoOther leaves all three icons gray. For example, if YesNoOther holds the No
            // value, Yes and NA show gray and No shows orange.
            this.AnswerYesView.SetImageDrawable(ContextCompat.GetDrawable(this.Context, this.CurrentAnswer.YesNoOther.HasValue && this.CurrentAnswer.YesNoOther.Value == Convert.ToInt32(ChecklistAnswer.YesNoAnswer.Yes) ? Resource.Drawable.checkmark_circle_orange : Resource.Drawable.checkmark_circle_gray));
            this.AnswerNoView.SetImageDrawable(ContextCompat.GetDrawable(this.Context, this.CurrentAnswer.YesNoOther.HasValue && this.CurrentAnswer.YesNoOther.Value == Convert.ToInt32(ChecklistAnswer.YesNoAnswer.No) ? Resource.Drawable.remove_circle_orange : Resource.Drawable.remove_circle_gray));
            this.AnswerNaView.SetImageDrawable(ContextCompat.GetDrawable(this.Context, this.CurrentAnswer.YesNoOther.HasValue && this.CurrentAnswer.YesNoOther.Value == Convert.ToInt32(ChecklistAnswer.YesNoAnswer.NotApplicable) ? Resource.Drawable.not_applicable_orange : Resource.Drawable.not_applicable_gray));
        }
    }
}
