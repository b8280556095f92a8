using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.Data.Checklist;

namespace PrineVan.Mobile.Core.UI.Container.Checklists.Builders
{
	/// <summary>
	/// Template for building one checklist question: the title first, then the inputs, then a
	/// completion hook, always in that order.
	/// </summary>
	public abstract class BaseChecklistQuestionBuilder : IChecklistQuestionBuilder
	{
		#region [ PROPERTIES ]

		/// <summary>
		/// The base and optional title associated with the root question. This will indicate its hierarchy and
		/// position within the checklist hierarchy.
		/// </summary>
		public string RootTitle { get; set; }

		#endregion

		#region [ INTERFACE IChecklistQuestionBuilder ]

		/// <summary>
		/// Adds the appropriate controls for the selected question. This either adds controls for an ordinal
		/// question or adds a section container.
		/// </summary>
		/// <param name="control">Parent control container for the question.</param>
		/// <param name="settings">The settings for the current user.</param>
		/// <param name="question">The question being built.</param>
		public void BuildQuestion(IChecklistQuestionContainerControl control, ChecklistSettings settings, IChecklistQuestion question)
		{
			BuildTitle(control, question);
			BuildQuestionContent(control, settings, question);
			OnBuildQuestionComplete(control);
		}


		/// <summary>
		/// Adds the input controls for the selected question.
		/// </summary>
		/// <param name="control">Parent control container for the question.</param>
		/// <param name="settings">The settings for the current user.</param>
		/// <param name="question">The question being built.</param>
		public void BuildQuestionContent(IChecklistQuestionContainerControl control, ChecklistSettings settings, IChecklistQuestion question)
		{
			AddInputs(control, question);
		}

		/// <summary>
		/// Adds the title for the selected question.
		/// </summary>
		/// <param name="control">Parent control container for the question.</param>
		/// <param name="question">The question being built.</param>
		public void BuildTitle(IChecklistQuestionContainerControl control, IChecklistQuestion question)
		{
			AddTitleToControl(control, question);
		}

		/// <summary>
		/// Highlights the specified input control and its associated detail if necessary.
		/// </summary>
		/// <param name="container">If true, highlight the entrie container, otherwise just the input.</param>
		/// <param name="detail">If true, also highlight any associated details.</param>
		public abstract void Highlight(bool container, bool detail);

		/// <summary>
		/// Updates the question's answer based on the provided ChecklistAnswer.
		/// </summary>
		/// <param name="answer">The answer to update the control with.</param>
		public abstract void UpdateWithAnswer(ChecklistAnswer answer);

		/// <summary>
		/// Tells the builder whether the question currently has associated details so it can adjust
		/// its display.
		/// </summary>
		public abstract void UpdateDetails(bool hasDetails);

		#endregion

		#region [   ABSTRACT METHODS FOR INHERITOR   ]

		/// <summary>
		/// Adds the appropriate input based on the question instance provided
		/// </summary>
		/// <param name="control"></param>
		/// <param name="question"></param>
		protected abstract void AddInputs(IChecklistQuestionContainerControl control, IChecklistQuestion question);

		/// <summary>
		/// Called before AddInputs in BuildQuestion, so inheritors may rely on the title being
		/// present when inputs are added.
		/// </summary>
		protected abstract void AddTitleToControl(IChecklistQuestionContainerControl control, IChecklistQuestion question);

		/// <summary>
		/// Additional steps needed after the question Built Is rebuilt by the function.
		/// </summary>
		/// <param name="control"></param>
		protected virtual void OnBuildQuestionComplete(IChecklistQuestionContainerControl control)
		{
		}

		#endregion
	}
}
