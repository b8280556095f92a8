using System;

namespace PrineVan.Mobile.Core.Usage
{
	/// <summary>
	/// Immutable once constructed; all properties have private setters.
	/// </summary>
	public sealed class ApplicationUsageEvent : IApplicationUsageEvent
	{
		/// <summary>
		/// Gets the respective type of event <see cref="ApplicationUsageEventType"/>
		/// </summary>
		public ApplicationUsageEventType EventType { get; private set; }

		/// <summary>
		/// Gets the exact time of the recorded event.  If not provided in the constructor, it defaults to the UTC time.
		/// </summary>
		public DateTime EventDate { get; private set; }

		/// <summary>
		/// Gets the name of the event itself.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the context associated with the event, if any.
		/// </summary>
		public string Context { get; private set; }

		/// <summary>
		/// Gets the description of the event, if any.
		/// </summary>
		public string Description { get; private set; }

		/// <summary>
		/// Creates a new event instance.
		/// </summary>
		/// <param name="type">The type of event.</param>
		/// <param name="name">The name of the event.</param>
		/// <param name="context">The context of the event, if any.</param>
		/// <param name="description">The description of the event, if any.</param>
		public ApplicationUsageEvent(ApplicationUsageEventType type, string name, string context = null, string description = null)
			: this(type, DateTime.UtcNow, name, context, description)
		{
		}

		/// <summary>
		/// Creates a new event instance with a specific date.
		/// </summary>
		/// <param name="type">The type of event.</param>
		/// <param name="date">The date of the event.</param>
		/// <param name="name">The name of the event.</param>
		/// <param name="context">The context of the event, if any.</param>
		/// <param name="description">The description of the event, if any.</param>
		public ApplicationUsageEvent(ApplicationUsageEventType type, DateTime date, string name, string context, string description)
		{
			// The date is stored as given, so a caller passing local time gets a non-UTC
			// EventDate.
			this.EventType = type;
			this.EventDate = date;
			this.Name = name;
			this.Context = context;
			this.Description = description;
		}
	}
}
