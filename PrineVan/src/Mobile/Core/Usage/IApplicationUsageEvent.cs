/*
 * One usage log entry, all read-only: its type, date, name, context and description.
 */
using System;

namespace PrineVan.Mobile.Core.Usage
{
    public interface IApplicationUsageEvent
    {
        ApplicationUsageEventType EventType { get; }
        DateTime EventDate { get; }
        string Name { get; }
        string Context { get; }
        string Description { get; }
    }
}
