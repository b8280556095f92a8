/*
 * Lists the checklist questions directly under one parent question, or the top-level ones when no
 * parent id is given, and forwards category, answer and answer-detail events from its rows.
 * GetDataSet takes those questions from the data source supplied at construction and orders them
 * by ListOrder. Unless Filter is None, it then drops questions that fail the filter, judged by the
 * current ChecklistQuestionInformation. DataBind and Rebind rebuild Items this way and refresh the
 * list. Changing Filter or calling UpdateChecklistQuestionInformation shows nothing new until one
 * of them runs.
 */
using Android.Support.V7.Widget;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.TemplateView
{
	public class QuestionAdapter : RecyclerView.Adapter, IAdapter<QuestionEntity>
	{
		private EventHandler<ViewHolderEventArgs<QuestionEntity>> categoryClicked;
		public event EventHandler<ViewHolderEventArgs<QuestionEntity>> CategoryClicked
		{
			add
			{
				categoryClicked += value;
			}
			remove
			{
				categoryClicked -= value;
			}
		}

		/// <summary>
		/// Protected, so derived classes can read or invoke it. It is null while no handler is
		/// attached.
		/// </summary>
		protected EventHandler<ViewHolderEventArgs<IChecklistQuestion>> answerDetailsClicked;
		public event EventHandler<ViewHolderEventArgs<IChecklistQuestion>> AnswerDetailsClicked
		{
			add
			{
				answerDetailsClicked += value;
			}
			remove
			{
				answerDetailsClicked -= value;
			}
		}

		private EventHandler<ViewHolderEventArgs<ChecklistAnswer>> questionAnswered;
		public event EventHandler<ViewHolderEventArgs<ChecklistAnswer>> QuestionAnswered
		{
			add
			{
				questionAnswered += value;
			}
			remove
			{
				questionAnswered -= value;
			}
		}

		public IEnumerable<QuestionEntity> Items { get; private set; }

		public override int ItemCount
		{
			get
			{
				return Items.Count();
			}
		}

		protected int? ParentQuestionId { get; private set; }
		protected ChecklistSettings Settings { get; private set; }
		protected ChecklistQuestionInformation ChecklistQuestionInfomation { get; private set; }
		public bool QuestionsInitiallyExpanded{ get; set; }
		public bool QuestionsHorizontallyCentered { get; set; }
		public bool ValidationModeEnabled { get; set; }
		public ChecklistQuestionFilters Filter { get; set; }

		/// <summary>
		/// A single collection passed to every holder this adapter creates, so all rows share it.
		/// </summary>
		protected ICollection<int> ExpandedQuestionList { get; private set; }
		protected IEnumerable<QuestionEntity> DataSource { get; private set; }

		public QuestionAdapter (int? parentQuestionId, ChecklistSettings settings, IEnumerable<QuestionEntity> datasource, ChecklistQuestionInformation checklistInfo)
		{
			ParentQuestionId = parentQuestionId;
			Settings = settings;
			DataSource = datasource;
			ChecklistQuestionInfomation = checklistInfo;
			Items = new List<QuestionEntity>();
			ExpandedQuestionList = new List<int>();
		}

		/// <summary>
		/// Only swaps the reference. Holders receive it at their next bind, and filtering uses it
		/// at the next DataBind or Rebind.
		/// </summary>
		public void UpdateChecklistQuestionInformation(ChecklistQuestionInformation updatedChecklistInfo)
		{
			this.ChecklistQuestionInfomation = updatedChecklistInfo;
		}

		public override void OnBindViewHolder (Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
		{
			var questionHolder = holder as QuestionViewHolder;

			if (questionHolder != null && position < Items.Count())
			{
				questionHolder.ResetHolder();
				// Pushed on every bind, since the instance a holder received in its constructor
				// may be older than a later UpdateChecklistQuestionInformation.
				questionHolder.UpdateChecklistQuestionInformation(ChecklistQuestionInfomation);
				questionHolder.Filter = Filter;
				var question = Items.ElementAt (position);
				if (question != null)
				{
					questionHolder.ValidationModeEnabled = ValidationModeEnabled;
					questionHolder.Question = question;
				}
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			// QuestionsInitiallyExpanded and QuestionsHorizontallyCentered are copied only here,
			// so changing them later affects only holders created afterwards.
			var questionHolder = new QuestionViewHolder (LayoutInflater.From (parent.Context).Inflate (Resource.Layout.listview_row_questions_view_holder, parent, false), Settings, this.ChecklistQuestionInfomation, ExpandedQuestionList)
			{
				QuestionsInitiallyExpanded = QuestionsInitiallyExpanded,
				QuestionsHorizontallyCentered = QuestionsHorizontallyCentered
			};
			questionHolder.CategoryClicked += Holder_CategoryClicked;
			questionHolder.QuestionAnswered += Holder_QuestionAnswered;
			questionHolder.AnswerDetailsClicked += Holder_AnswerDetailsClicked;
			return questionHolder;
		}

		private void Holder_CategoryClicked(object sender, ViewHolderEventArgs<QuestionEntity> e)
		{
			if (categoryClicked != null)
			{
				categoryClicked(sender, e);
			}
		}

		private void Holder_QuestionAnswered(object sender, ViewHolderEventArgs<ChecklistAnswer> e)
		{
			if (questionAnswered != null)
			{
				questionAnswered(sender, e);
			}
		}

		private void Holder_AnswerDetailsClicked(object sender, ViewHolderEventArgs<IChecklistQuestion> e)
		{
			if (answerDetailsClicked != null)
			{
				answerDetailsClicked(sender, e);
			}
		}

		public void DataBind ()
		{
			Items = GetDataSet();
			NotifyDataSetChanged();
		}

		public void Rebind ()
		{
			Items = GetDataSet();
			NotifyDataSetChanged();
		}

		protected IEnumerable<QuestionEntity> GetDataSet()
		{
			// With a value, this picks the children of ParentQuestionId; without one, it picks
			// questions whose ParentQuestionId is null. For example, parent 7 with children at
			// ListOrder 3 and 1 yields the order-1 question first.
			var dataSource = (ParentQuestionId.HasValue ? DataSource.Where(q => q.ParentQuestionId == ParentQuestionId.Value) : DataSource.Where(q => q.ParentQuestionId == null)).OrderBy(q => q.ListOrder);
			var items = new List<QuestionEntity>();

			if (Filter == ChecklistQuestionFilters.None)
			{
				items = dataSource.ToList();
			}
			else
			{
				foreach (var item in dataSource)
				{
					// Starts true, so a non-category question with no entry in AnswersInformation
					// is always kept. The same holds for any question when Filter matches none of
					// the cases below.
					bool shouldAdd = true;
					if (item.QuestionType == ChecklistQuestionType.Category)
					{
						// A category stays only when GetAnswerProgressCount for it, given Settings
						// and Filter, is non-zero. Its child questions are not checked here.
						shouldAdd = (ChecklistQuestionInfomation.GetAnswerProgressCount(item.QuestionId, Settings, Filter) != 0);
					}
					else if (ChecklistQuestionInfomation.AnswersInformation.ContainsKey(item.QuestionId))
					{
						var answerInfo = ChecklistQuestionInfomation.AnswersInformation[item.QuestionId];

						switch (Filter)
						{
							case ChecklistQuestionFilters.UnansweredQuestions:
								shouldAdd = (!answerInfo.Answered);
								break;
							case ChecklistQuestionFilters.NoAnswers:
								shouldAdd = (answerInfo.Answered && answerInfo.Answer != null && answerInfo.QuestionType == ChecklistQuestionType.YesNoQuestion && answerInfo.Answer.YesNoOther.Value == Convert.ToInt32(ChecklistAnswer.YesNoAnswer.No));
								break;
							case ChecklistQuestionFilters.Yes:
							case ChecklistQuestionFilters.NotApplicable:
								// As for No: answered yes/no questions whose answer is Yes, or Other.
								shouldAdd = (answerInfo.Answered && answerInfo.Answer != null && answerInfo.QuestionType == ChecklistQuestionType.YesNoQuestion && answerInfo.Answer.YesNoOther == Convert.ToInt32(Filter == ChecklistQuestionFilters.Yes ? ChecklistAnswer.YesNoAnswer.Yes : ChecklistAnswer.YesNoAnswer.NotApplicable));
								break;
							case ChecklistQuestionFilters.ActionRequired:
								// Kept when the answer requires an action under Settings but has
								// none yet. FindingRequired below follows the same pattern for
								// findings.
								shouldAdd = (answerInfo.Answered && answerInfo.Answer != null && !answerInfo.HasAction && Core.Storage.Orm.Entity.Utilities.AnswerUtilities.RequiresAction(answerInfo, Settings));
								break;
							case ChecklistQuestionFilters.OverdueActions:
							case ChecklistQuestionFilters.PendingDueActions:
								// Kept when an action of the answer is due before today (overdue),
								// or today or later (due).
								shouldAdd = Core.Storage.Orm.Entity.Utilities.AnswerUtilities.HasActionDueViaRelationship(answerInfo, Filter);
								break;
							case ChecklistQuestionFilters.FindingRequired:
								shouldAdd = (answerInfo.Answered && answerInfo.Answer != null && !answerInfo.HasFinding && Core.Storage.Orm.Entity.Utilities.AnswerUtilities.RequireFinding(answerInfo, Settings));
								break;
						}
					}

					if (shouldAdd)
					{
						items.Add(item);
					}
				}
			}

			// A new list is returned, so Items is a snapshot. Later changes to the data source
			// appear only after a Rebind.
			return items;
		}
	}
}
