/*
 * Builds the history list. Records matching a filter are wrapped in HistoryRecordGrouping objects,
 * each of which queries that record's events in the constructor. Groups without any event are
 * dropped, and the rest are ordered by their latest event's date with at most max returned.
 * GetEventTitle checks both arguments and returns the stored title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Data;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Platform.Configuration.Workflows;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Cache;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities {

    /// <summary>
    /// Collection of utility methods and extensions for the RecordEventEntity.
    /// </summary>
    public static class RecordEventEntityUtilities {

        /// <summary>
        /// A max of zero or less throws ArgumentException. For example, if 50 matching records have
        /// events and max is 30, the 30 with the newest latest events are returned. Each record
        /// costs one event query.
        /// </summary>
        public static IEnumerable<HistoryRecordGrouping> GetHistoryRecordGroupings( EntityPredicateExpression<RecordEntity> recordFilter, int max = 30 ) {
            if( max <= 0 ) {
                throw new ArgumentException( "max must be greater then zero" );
            }
            List<HistoryRecordGrouping> historyGroups = new List<HistoryRecordGrouping>();
            IEnumerable<RecordEntity> initialRecords = Repository.GetCollection<RecordEntity>( recordFilter );
            foreach( RecordEntity initialRecord in initialRecords ) {
                HistoryRecordGrouping historyGroup = new HistoryRecordGrouping( initialRecord );
                // Records with no events are skipped so the ordering below never reads EventDate
                // from a null LastestEntry.
                if( historyGroup.LastestEntry != null ) {
                    historyGroups.Add( historyGroup );
                }
            }
            // The LINQ ordering is stable, so groups whose latest events share a date keep the
            // order in which the repository returned their records.
            return historyGroups.OrderByDescending( g => g.LastestEntry.EventDate ).Take( max );
        }

        /// <summary>
        /// Both arguments must be non-null or ArgumentNullException is thrown; the event's stored
        /// Title is returned as is.
        /// </summary>
        public static string GetEventTitle( this RecordEventEntity recordEvent, IStringProvider stringProvider ) {
            if( recordEvent == null ) {
                throw new ArgumentNullException( "recordEvent" );
            }
            if( stringProvider == null ) {
                throw new ArgumentNullException( "stringProvider" );
            }
            return recordEvent.Title;
        }
    }

    /// <summary>
    /// Historical record grouping used for HistoryListViewModel
    /// </summary>
    public class HistoryRecordGrouping {

        /// <summary>
        /// Gets the record.
        /// </summary>
        public RecordEntity Record { get; private set; }

        /// <summary>
        /// Gets the history entries.
        /// </summary>
        public IEnumerable<RecordEventEntity> HistoryEntries { get; private set; }

        /// <summary>
        /// Gets the latest entry.
        /// </summary>
        public RecordEventEntity LastestEntry { get { return GetLastestEntry(); } }

        /// <summary>
        /// Events are filtered by this record's RecordId and sorted by EventDate, then by EventId,
        /// using the given sort flags; the first event in that order is what LastestEntry reports.
        /// </summary>
        public HistoryRecordGrouping( RecordEntity record ) {
            this.Record = record;
            this.HistoryEntries =
                Repository.GetCollection<RecordEventEntity>(
                    new EntityPredicateExpression<RecordEventEntity>( r => r.RecordId == record.RecordId ),
                    new EntitySortClause( "EventDate", false ),
                    new EntitySortClause( "EventId", false ) );
        }

        /// <summary>
        /// FirstOrDefault gives null when the record has no events, which GetHistoryRecordGroupings
        /// uses to drop the group.
        /// </summary>
        private RecordEventEntity GetLastestEntry() {
            return HistoryEntries.FirstOrDefault();
        }
    }
}
