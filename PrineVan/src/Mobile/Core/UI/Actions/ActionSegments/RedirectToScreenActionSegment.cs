namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
	/// <summary>
	/// Is an action segment to give form action controls the ablity to perform a "redirect to screen" action
	/// which is the most frequent action used in form actions.
	/// </summary>
	public class RedirectToScreenActionSegment : IActionSegment
	{
		public string Destination{ get; set; }

		public RedirectToScreenActionSegment(string destination)
		{
			Destination = destination;
		}

		/// <summary>
		/// Delegates to whichever redirect provider is current when the segment runs, not when it
		/// was created.
		/// </summary>
		public virtual void Perform()
		{
			ApplicationFormRedirectProvider.Current.RedirectToScreen(Destination);
		}
	}
}
