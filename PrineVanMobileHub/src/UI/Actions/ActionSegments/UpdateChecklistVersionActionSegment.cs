/*
 * Swaps a record's chosen checklist for a published version of it. When Perform runs, it reads the
 * first checklist id stored under "Checklist" in the record's merged sync data. If that checklist
 * exists but is unpublished, it finds a published checklist with the same RootChecklistId. It then
 * replaces the sync entry with a one-element array holding that checklist's id and saves the
 * record. A null record, a missing or empty entry, or no published match all leave the record
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Actions.ActionSegments;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Hub.UI.Actions.ActionSegments
{
  public class UpdateChecklistVersionActionSegment : IActionSegment
  {
    protected RecordEntity Record { get; private set; }

    public UpdateChecklistVersionActionSegment( RecordEntity record )
    {
      Record = record;
    }

    public void Perform()
    {
      if ( Record != null )
      {
        ChecklistEntity checklist = DetermineSelectedChecklist();

        // A checklist that is already published is kept, so this segment only ever moves a record
        // away from an unpublished version.
        if ( checklist != null && !checklist.Published )
        {
          // Whichever published checklist the repository returns first is used, so if the root has
          // more than one published version, the result depends on the order the repository
          // returns them in.
          var latestVersion = Repository.GetCollection<ChecklistEntity>(
              new EntityPredicateExpression<ChecklistEntity>( c => c.Published == true ),
              new EntityPredicateExpression<ChecklistEntity>( c => c.RootChecklistId == checklist.RootChecklistId ) ).FirstOrDefault();
          if ( latestVersion != null )
          {
            Record.SyncRecordData[ "Checklist" ] = new int[] { latestVersion.ChecklistId };
            Record.Save();
          }
        }
      }
    }

    private ChecklistEntity DetermineSelectedChecklist()
    {
      IDictionary<string, object> mergedData = Record.MergeData( DataTarget.SyncData );

      if ( mergedData != null && mergedData.ContainsKey( "Checklist" ) )
      {
        // Only the first id is used, so an entry such as [7, 9] looks up checklist 7 and ignores
        // 9.
        IEnumerable<int> checklistIds = mergedData[ "Checklist" ].ToIntegerCollection();

        if ( checklistIds != null && checklistIds.Any() )
        {
          int checklistId = checklistIds.FirstOrDefault();

          ChecklistEntity entity = Repository.GetCollection<ChecklistEntity>(
              new EntityPredicateExpression<ChecklistEntity>( c => c.ChecklistId == checklistId ) ).FirstOrDefault();

          return entity;
        }
      }

      return null;
    }
  }
}
