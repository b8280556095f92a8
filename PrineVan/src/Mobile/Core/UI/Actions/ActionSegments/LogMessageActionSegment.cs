/*
 * Action segment that records a message as an event on a record, stamped with the current UTC
 * time.
 */
using System;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
	/// <summary>
	/// Class used to log a message based upon an action performed.
	/// </summary>
	public class LogMessageActionSegment : IActionSegment
	{
		protected RecordEntity Record { get; private set;}
		protected string Message { get; private set; }


		public LogMessageActionSegment(RecordEntity record, string message)
		{
			Record = record;
			Message = message;
		}

		public void Perform()
		{
			// Does nothing when there is no record or the message is null or empty, so an unset
			// setting creates no event.
			if (Record != null && !string.IsNullOrEmpty (Message))
			{
				var recordEvent = new RecordEventEntity () { EventDate = DateTime.UtcNow, RecordId = Record.RecordId, Title = Message };
				recordEvent.Save ();
			}
		}
    }
}
