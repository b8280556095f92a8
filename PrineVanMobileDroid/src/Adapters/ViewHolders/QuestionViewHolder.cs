/*
 * Binds one checklist row to a RecyclerView item. Assigning Question redraws the row in one of two
 * ways: a category header shows progress text and raises CategoryClicked on tap, and a question
 * gets an answer control from AndroidChecklistAnswerTypeBuilder inside a collapsible layout.
 * Binding reads the flags, Filter and checklist data at once, so callers reset the holder, set
 * those and only then assign Question. Expansion survives recycling through a caller-owned
 * collection of question IDs. In validation mode answers are checked again as they change, which
 * tints the row, and answer events are forwarded to subscribers.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Droid.Controls;
using PrineVan.Mobile.Droid.Controls.Form.Relationship.TemplateView.Checklist.Builder;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
	public class QuestionViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
	{
		QuestionEntity question;
		EventHandler<ViewHolderEventArgs<QuestionEntity>> categoryClicked;
		protected EventHandler<ViewHolderEventArgs<IChecklistQuestion>> answerDetailsClicked;
		EventHandler<ViewHolderEventArgs<ChecklistAnswer>> questionAnswered;

		protected Context Context { get; private set; }

		/// <summary>
		/// Each assignment binds at once and BindQuestion only adds views, so ResetHolder has to
		/// run between binds or the row keeps its previous answer control and toggle state.
		/// </summary>
		public QuestionEntity Question {
			get { return question; }
			set {
				question = value;
				BindQuestion(question);
			}
		}

		protected ChecklistSettings Settings { get; private set; }

		/// <summary>
		/// Only read at the next bind or answer event; replacing it does not redraw the row.
		/// </summary>
		protected ChecklistQuestionInformation ChecklistQuestionInfomation { get; private set; }

		public event EventHandler<ViewHolderEventArgs<QuestionEntity>> CategoryClicked {
			add { categoryClicked += value; }
			remove { categoryClicked -= value; }
		}

		public event EventHandler<ViewHolderEventArgs<IChecklistQuestion>> AnswerDetailsClicked {
			add { answerDetailsClicked += value; }
			remove { answerDetailsClicked -= value; }
		}

		public event EventHandler<ViewHolderEventArgs<ChecklistAnswer>> QuestionAnswered {
			add { questionAnswered += value; }
			remove { questionAnswered -= value; }
		}

		protected LinearLayout QuestionLayout { get; private set; }

		protected TextView QuestionTitleTextView { get; private set; }

		protected ImageView QuestionToggleImageView { get; private set; }

		protected LinearLayout QuestionTypeLayout { get; private set; }

		protected IAnswerTypeControl QuestionTypeView { get; private set; }

		/// <summary>
		/// The default for every question row; ExpandedQuestionList records the rows that differ
		/// from it.
		/// </summary>
		public bool QuestionsInitiallyExpanded { get; set; }

		public bool QuestionsHorizontallyCentered { get; set; }

		/// <summary>
		/// ResetHolder clears this, so it must be set again after each reset and before Question is
		/// assigned.
		/// </summary>
		public bool ValidationModeEnabled { get; set; }

		public ChecklistQuestionFilters Filter { get; set; }

		protected bool Expanded { get; set; }

		/// <summary>
		/// Owned by the caller and kept across rebinds, it holds the IDs whose expansion differs
		/// from QuestionsInitiallyExpanded. Example: with rows collapsed by default, expanding
		/// question 12 adds 12 and collapsing it removes 12. A holder later bound to 12 while it is
		/// listed toggles open.
		/// </summary>
		protected ICollection<Int32> ExpandedQuestionList { get; private set; }

		protected IChecklistAnswerTypeBuilder ChecklistAnswerTypeBuilder { get; private set; }

		public QuestionViewHolder(
			View itemView,
			ChecklistSettings settings,
			ChecklistQuestionInformation checklistInfo,
			ICollection<Int32> expandedQuestionList)
			: base(itemView)
		{
			this.Context = itemView.Context;
			this.Settings = settings;
			this.ChecklistQuestionInfomation = checklistInfo;
			this.ExpandedQuestionList = expandedQuestionList;

			this.QuestionLayout = itemView.FindViewById<LinearLayout>(Resource.Id.question_layout);
			this.QuestionTitleTextView = itemView.FindViewById<TextView>(Resource.Id.question_title_textview);
			this.QuestionToggleImageView = itemView.FindViewById<ImageView>(Resource.Id.question_toggle_imageview);
			this.QuestionTypeLayout = itemView.FindViewById<LinearLayout>(Resource.Id.question_type_layout);

			itemView.SetOnClickListener(this);
            
			this.ChecklistAnswerTypeBuilder = new AndroidChecklistAnswerTypeBuilder(Context);
		}

		/// <summary>
		/// Returns the row to its default look before reuse. It resets the background, title text,
		/// colour and gravity, and sets the chevron and layout visibility from
		/// QuestionsInitiallyExpanded. It also removes the previous answer control and disposes it.
		/// </summary>
		public void ResetHolder()
		{
			this.Expanded = QuestionsInitiallyExpanded;
			this.ValidationModeEnabled = false;
			this.QuestionLayout.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.checklist_question_layout_background);
			this.QuestionTitleTextView.Text = String.Empty;
			this.QuestionTitleTextView.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.template_secondary)));
			this.QuestionTitleTextView.Gravity = GravityFlags.Left;
			this.QuestionToggleImageView.SetImageDrawable(ContextCompat.GetDrawable(Context,
				(QuestionsInitiallyExpanded == true ? Resource.Drawable.rt_chevron_down_dark_24dp : Resource.Drawable.rt_chevron_right_dark_24dp)));
			this.QuestionTypeLayout.RemoveAllViews();
			this.QuestionTypeLayout.RequestLayout();
			AndroidControlUtility.SetVisible(QuestionTypeLayout, this.Expanded, true);
			if (this.QuestionTypeView != null) this.QuestionTypeView.Dispose();
		}

		public void UpdateChecklistQuestionInformation(ChecklistQuestionInformation updatedChecklistInfo)
		{
			this.ChecklistQuestionInfomation = updatedChecklistInfo;
		}

		/// <summary>
		/// Expects a non-null question. For category rows in validation mode, its ID is looked up
		/// in CategoriesInformation.
		/// </summary>
		void BindQuestion(QuestionEntity question)
		{
			if (question.QuestionType == ChecklistQuestionType.CATEGORY)
			{
				if (this.QuestionsHorizontallyCentered) this.QuestionTitleTextView.Gravity = GravityFlags.CenterHorizontal;
				
				// The title and progress text are joined by one space, and only the progress part
				// is coloured. For a 6-character title and 3-character progress text the string is
				// 10 long, and the span runs from index 7 to 10, skipping the space.
				String text = question.QuestionText;
				String additionalInfo = ChecklistQuestionInfomation.GetChecklistProgressString(question.QuestionId, Settings, Filter);
				var context = string.Format("{0} {1}", text, additionalInfo);
				SpannableString s = new SpannableString(context);
				s.SetSpan(new ForegroundColorSpan(new Color(ContextCompat.GetColor(Context, Resource.Color.template_primary))), 
					text.Length + 1, text.Length + 1 + additionalInfo.Length,
					SpanTypes.ExclusiveExclusive);

				QuestionTitleTextView.SetText(s, TextView.BufferType.Spannable);
				this.QuestionToggleImageView.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.rt_chevron_right_dark_24dp));

				// A failing category only gets the error background; nothing else follows in this
				// branch.
				if (this.ValidationModeEnabled == true &&
					ChecklistQuestionInfomation.CategoriesInformation[this.Question.QuestionId].Validate(ChecklistQuestionInfomation, this.Settings) == false)
				{
					this.QuestionLayout.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.checklist_question_layout_background_validation_error);
					return;
				}
			}
			else
			{
				this.QuestionTitleTextView.Gravity = GravityFlags.CenterHorizontal;
				this.QuestionTitleTextView.Text = question.QuestionText;
				this.QuestionTitleTextView.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.template_primary)));

				// Listed IDs differ from the default, so one toggle from the state ResetHolder
				// left restores the remembered state. Toggling here also leaves the list entry in
				// place.
				if (this.ExpandedQuestionList.Contains(question.QuestionId) == true)
				{
					ToggleQuestion();
				}

				ChecklistQuestionInformation.AnswerInformation answerInformation = null;
				if (this.ChecklistQuestionInfomation.AnswersInformation.ContainsKey(question.QuestionId) == true)
				{
					answerInformation = this.ChecklistQuestionInfomation.AnswersInformation[question.QuestionId];
				}

				// Set when an answer exists but fails validation, so the control marks its details
				// as required instead of the whole row.
				Boolean validateQuestionDetails = false;
				// Without an entry for this question answerInformation is null and the row is
				// not validated.
				if (this.ValidationModeEnabled == true && answerInformation != null &&
					answerInformation.Validate(Settings, true) == false)
				{
					// An unanswered question marks the whole row as an error. An answered one that
					// still fails leaves the background and only flags its details.
					if (answerInformation.Answered == false)
					{
						this.QuestionLayout.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.checklist_question_layout_background_validation_error);
					}
					else
					{
						validateQuestionDetails = true;
					}
				}

				// The builder may return null or an object that is not a View; then no control is
				// added and no answer events are wired.
				this.QuestionTypeView = this.ChecklistAnswerTypeBuilder.BuildAnswerTypeControl(question, Settings, answerInformation);
				if (this.QuestionTypeView != null && this.QuestionTypeView is View)
				{
					this.QuestionTypeView.AnswerDetailsRequired = validateQuestionDetails;
					this.QuestionTypeView.QuestionAnswered += QuestionTypeView_QuestionAnswered;
					this.QuestionTypeView.AnswerDetailsClicked += QuestionTypeView_AnswerDetailsClicked;
					var questionTypeView = this.QuestionTypeView as View;
					this.QuestionTypeLayout.AddView(questionTypeView, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
					this.QuestionTypeLayout.RequestLayout();
				}
			}
            
        }

		/// <summary>
		/// Acts only when collapsed. With rows collapsed by default it adds the ID; with rows
		/// expanded by default, returning to expanded removes it.
		/// </summary>
		void ExpandQuestion()
		{
			if (Expanded == false)
			{
				this.Expanded = true;
				this.QuestionToggleImageView.SetImageDrawable(ContextCompat.GetDrawable(Context,
					Resource.Drawable.rt_chevron_down_dark_24dp));
				AndroidControlUtility.SetVisible(this.QuestionTypeLayout, true, true);
				if (QuestionsInitiallyExpanded == false)
				{
					if (this.ExpandedQuestionList.Contains(this.Question.QuestionId) == false)
					{
						this.ExpandedQuestionList.Add(this.Question.QuestionId);
					}
				}
				else if (ExpandedQuestionList.Contains(this.Question.QuestionId) == true &&
						 ExpandedQuestionList.Contains(this.Question.QuestionId) == true)
				{
					this.ExpandedQuestionList.Remove(this.Question.QuestionId);
				}
			}
		}

		/// <summary>
		/// Mirrors ExpandQuestion: collapsing away from an expanded default adds the ID, and
		/// collapsing back to a collapsed default removes it.
		/// </summary>
		void CollapseQuestion()
		{
			if (Expanded == true)
			{
				this.Expanded = false;
				this.QuestionToggleImageView.SetImageDrawable(ContextCompat.GetDrawable(Context,
					Resource.Drawable.rt_chevron_right_dark_24dp));
				AndroidControlUtility.SetVisible(this.QuestionTypeLayout, false, true);
				if (this.QuestionsInitiallyExpanded == true)
				{
					if (this.ExpandedQuestionList.Contains(this.Question.QuestionId) == false)
					{
						this.ExpandedQuestionList.Add(this.Question.QuestionId);
					}
				}
				else if (this.ExpandedQuestionList.Contains(this.Question.QuestionId) == true)
				{
					this.ExpandedQuestionList.Remove(this.Question.QuestionId);
				}
			}
		}

		void ToggleQuestion()
		{
			if (Expanded == true)
			{
				CollapseQuestion();
			}
			else
			{
				ExpandQuestion();
			}
		}

		/// <summary>
		/// In validation mode the new answer is checked against a copy of the stored answer
		/// information, so the stored entry is left unchanged. The result sets the background and
		/// whether details are required. The event is always passed on with the original sender.
		/// </summary>
		void QuestionTypeView_QuestionAnswered(object sender, ViewHolderEventArgs<ChecklistAnswer> e)
		{
			if (this.ValidationModeEnabled == true &&
				this.ChecklistQuestionInfomation.AnswersInformation.ContainsKey(this.question.QuestionId) == true)
			{
				ChecklistQuestionInformation.AnswerInformation originalQuestionInfo = this.ChecklistQuestionInfomation.AnswersInformation[this.question.QuestionId];
				ChecklistQuestionInformation.AnswerInformation updatedQuestionInfo = new ChecklistQuestionInformation.AnswerInformation()
				{
					QuestionID = originalQuestionInfo.QuestionID,
					QuestionType = originalQuestionInfo.QuestionType,
					RelationshipID = originalQuestionInfo.RelationshipID,
					Answer = e.Item,
					Answered = AnswerUtilities.IsAnswered(e.Item),
					HasAction = originalQuestionInfo.HasAction,
					HasDetails = originalQuestionInfo.HasDetails,
					HasFinding = originalQuestionInfo.HasFinding
				};

				// These are the same outcomes as in BindQuestion: unanswered shows the error
				// background, answered but invalid asks for details, and valid restores the normal
				// background.
				if (updatedQuestionInfo.Validate(Settings, true) == false)
				{
					if (updatedQuestionInfo.Answered == false)
					{
						this.QuestionLayout.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.checklist_question_layout_background_validation_error);
						this.QuestionTypeView.AnswerDetailsRequired = false;
					}
					else
					{
						this.QuestionTypeView.AnswerDetailsRequired = true;
					}
				}
				else
				{
					this.QuestionLayout.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.checklist_question_layout_background);
					this.QuestionTypeView.AnswerDetailsRequired = false;
				}
			}

			if (questionAnswered != null) questionAnswered(sender, e);
		}

		void QuestionTypeView_AnswerDetailsClicked(object sender, ViewHolderEventArgs<IChecklistQuestion> e)
		{
			if (this.answerDetailsClicked != null) this.answerDetailsClicked(sender, e);
		}

		#region View.IOnClickListener implementation

		/// <summary>
		/// Category rows raise CategoryClicked with this holder as sender, and other rows expand or
		/// collapse. Nothing happens before a question is bound.
		/// </summary>
		public void OnClick(View v)
		{
			if (this.Question != null)
			{
				if (Question.QuestionType == ChecklistQuestionType.CATEGORY)
				{
					if (categoryClicked != null) categoryClicked(this, new ViewHolderEventArgs<QuestionEntity>(this.Question));
				}
				else
				{
					ToggleQuestion();
				}
			}
		}

		#endregion
	}
}
