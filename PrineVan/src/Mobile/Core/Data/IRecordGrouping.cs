namespace PrineVan.Mobile.Core.Data
{
    using System.Collections.Generic;

    using PrineVan.Mobile.Core.Storage.Orm.Entity;

    /// <summary>
    /// Represents a collection of records grouped in some fasion.
    /// </summary>
    public interface IRecordGrouping
    {
        /// <summary>
        /// A user indentifiable grouping for this collection of records.
        /// </summary>
        string GroupIdentifier { get; }

        /// <summary>
        /// Display name for the grouping, separate from GroupIdentifier.
        /// </summary>
        string GroupingDisplayName { get; }

        /// <summary>
        /// The number of records represented by this entity.
        /// </summary>
        int GetGroupingCount();

        /// <summary>
        /// Retrieves the records represented by this grouping.
        /// </summary>
        IEnumerable<RecordEntity> GetGroupingRecords(params string[] status);
    }
}
