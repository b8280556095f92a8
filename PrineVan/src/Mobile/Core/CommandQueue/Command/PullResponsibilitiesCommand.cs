namespace PrineVan.Mobile.Core.CommandQueue.Command
{
	/// <summary>
	/// Gets all of your responsibilites for a particular networked user and save them into the local db
	/// for a particular networked user.
	/// </summary>
	public class PullResponsibilitiesCommand : BaseCommand<string>
	{
		public override bool AllowDuplicates { get {return true;} }
		
		#region ICommand
		public override string CommandType => "PullResponsibilitiesCommand";

		protected override string GenerateParameters()
		{
			// Null parameters mean every queued instance carries the same empty payload.
			return null;
		}
		#endregion
	}
}
