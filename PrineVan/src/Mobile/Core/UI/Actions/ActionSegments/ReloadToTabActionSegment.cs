/*
 * Action segment that, when performed, asks the current form redirect provider to reload to the
 * destination tab for the record given at construction.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
	public class ReloadToTabActionSegment : RedirectToScreenActionSegment
	{
		protected RecordEntity Record { get; private set; }

		public ReloadToTabActionSegment(RecordEntity record, string destination)
			: base(destination)
		{
			this.Record = record;
		}

		public override void Perform()
		{
			ApplicationFormRedirectProvider.Current.ReloadToTab(this.Record, this.Destination);
		}
	}
}
