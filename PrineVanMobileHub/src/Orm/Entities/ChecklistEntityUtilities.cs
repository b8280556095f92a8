using System;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.Orm.Entities
{
	public static class ChecklistEntityUtilities
	{
		/// <summary>
		/// Determines whether specified checklist is settings available (i.e. Settings Ready)
		/// </summary>
		/// <param name="checklist">The checklist.</param>
		/// <returns>
		///   <c>true</c> if the specified checklist is ready; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsReady(this ChecklistEntity checklist)
		{
			if (checklist == null)
				return false;

			// A checklist counts as ready when at least one settings row exists for its
			// ChecklistId. The row's content is not checked.
			var settingCount = Repository.GetCount<ChecklistSettingsEntity>(new EntityPredicateExpression<ChecklistSettingsEntity>(s => s.ChecklistID == checklist.ChecklistId));

			return settingCount > 0;
		}

		/// <summary>
		/// Gets the published version of the checklist.
		/// </summary>
		/// <param name="checklist">The checklist.</param>
		/// <returns>The published version of the checklist.</returns>
		public static ChecklistEntity GetPublishedVersion(this ChecklistEntity checklist)
		{
            var filters = new List<IEntityPredicateExpression>();
            filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.Active));
            filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.RootChecklistId == checklist.RootChecklistId));
            filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.Published));
            // More than one active, published row may share a root. Only the first is returned,
            // with no ordering applied, and null is returned when none match.
            var collection = Repository.GetCollection<ChecklistEntity>(filters.ToArray());
			return collection.FirstOrDefault();
		}

		/// <summary>
		/// Gets the checklist by Id match or returns null
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <returns></returns>
		public static ChecklistEntity GetChecklistByChecklistId(int id)
		{
			return Repository.GetCollection<ChecklistEntity>(new EntityPredicateExpression<ChecklistEntity>(c => c.ChecklistId == id))
				.FirstOrDefault();
		}

		/// <summary>
		/// A null or empty string, or a null flag, adds no filter for that field. The defaults keep
		/// only checklists that are published, active and not archived.
		/// </summary>
		public static IEnumerable<IEntityPredicateExpression> GetStaticChecklistFilters(string checklistModule = null, string targetWorkflowEntityName = null, 
            bool? published = true, bool? active = true, bool? archived = false)
		{
			var filters = new List<IEntityPredicateExpression>();

			if (!string.IsNullOrEmpty(checklistModule))
				filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.Module == checklistModule));

			if (!string.IsNullOrEmpty(targetWorkflowEntityName))
				filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.WorkflowEntityName == targetWorkflowEntityName));

			if (published.HasValue)
				filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.Published == published.Value));
			
			if (active.HasValue)
				filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.Active == active.Value));

            if (archived.HasValue)
                filters.Add(new EntityPredicateExpression<ChecklistEntity>(c => c.Archived == archived.Value));

			return filters;
		}

		public static IEnumerable<ChecklistEntity> FilterChecklistsByLocation(this IEnumerable<ChecklistEntity> checklists, int? selectedLocation)
		{
			if (selectedLocation != null)
			{
				var selectLocationIdHierarchy = new List<int>();

				// Walks up the parent chain from the selected location, collecting its id and
				// every ancestor id. A missing location row makes GetSingle's result null and the
				// walk fails; a parent cycle would never end.
				for (var id = selectedLocation; id != null; id = Repository.GetSingle<LocationEntity, int>(id.Value).ParentId)
				{
					selectLocationIdHierarchy.Add(id.Value);
				}

				// A checklist matches when any of its applicable locations is the selected
				// location or one of its ancestors. For example, selecting 12 whose parent is 3
				// collects {12, 3}, so a checklist listing "3,40" matches.
				return checklists.Where(c => c.ApplicableLocations.Intersect(selectLocationIdHierarchy).Any()).OrderBy(c=>c.Title);
			}

			else
			{
				// With no selected location nothing matches, rather than every checklist.
				return Enumerable.Empty<ChecklistEntity>();
			}
		}

		/// <summary>
		/// Retrieves the root checklist ids stored in the MyChecklistIds setting.
		/// </summary>
		/// <param name="application">The solution application</param>
		/// <returns>
		/// The root checklist ids marked as my checklists.
		/// </returns>
        public static ICollection<int> GetMyChecklistIds(this IApplication application)
		{
            string idString;

            if(application != null && application.Context != null && application.Context.Settings != null && application.Context.Settings.TryGetTextValue("MyChecklistIds", out idString))
            {
                if(!string.IsNullOrEmpty(idString))
                {
                    // The setting is a comma-separated list such as "4,17,23". int.Parse throws on
                    // any part that is not a plain integer, including the empty part left by a
                    // trailing comma.
                    return idString.Split(new char[]{ ',' }).Select(s => int.Parse(s)).ToList();
                }
            }

            // A fresh, writable list is returned so callers can add to or remove from it and save
            // it back.
            return new List<int>();
		}

		/// <summary>
		/// Determines whether the specified checklist is my checklist.
		/// </summary>
		/// <param name="checklist">The checklist.</param>
		/// <param name="application">The application.</param>
		/// <returns>
		///   <c>true</c> if the specified checklist is my checklist; otherwise, <c>false</c>.
		/// </returns>
        public static bool IsMyChecklist(this ChecklistEntity checklist, IApplication application)
		{
            if(checklist == null || application == null)
            {
                return false;
            }

            // Favourites are stored by root checklist id, so every version of a checklist sharing
            // that root counts as a favourite.
            return GetMyChecklistIds(application).Contains(checklist.RootChecklistId);
		}

		/// <summary>
		/// Adds the checklist to my checklist collection.
		/// </summary>
		/// <param name="checklist">The checklist.</param>
		/// <param name="application">The application.</param>
		/// <returns><c>true</c> if the checklist was added to the Mychecklist collection succesfully; otherwise <c>false</c>.</returns>
        public static bool AddToMyChecklists(this ChecklistEntity checklist, IApplication application)
		{
            if(checklist == null || application == null)
            {
                return false;
            }

            var myChecklistIds = GetMyChecklistIds(application);

            // Ids already present are not added twice. In that case nothing is saved and the
            // method returns false.
            if (!myChecklistIds.Contains(checklist.RootChecklistId))
            {
                myChecklistIds.Add(checklist.RootChecklistId);

                UpdateMyChecklists(application, myChecklistIds);

                return true;
            }

			return false;
		}

		/// <summary>
		/// Removes the checklist from my checklist collection.
		/// </summary>
		/// <param name="checklist">The checklist.</param>
		/// <param name="application">The application.</param>
		/// <returns><c>true</c> if the checklist was removed from the Mychecklist collection succesfully; otherwise <c>false</c>.</returns>
        public static bool RemoveFromMyChecklists(this ChecklistEntity checklist, IApplication application)
		{
            if(checklist == null || application == null)
            {
                return false;
            }

            var myChecklistIds = GetMyChecklistIds(application);

            // List.Remove drops only the first occurrence, so an id stored twice in the setting
            // stays a favourite after one removal.
            if(myChecklistIds.Contains(checklist.RootChecklistId))
            {
                myChecklistIds.Remove(checklist.RootChecklistId);

                UpdateMyChecklists(application, myChecklistIds);

                return true;
            }

			return false;
		}

		/// <summary>
		/// Updates the MyChecklists AppContext setting.
		/// </summary>
		/// <param name="application">The application.</param>
		/// <param name="myChecklistIds">The my checklist ids.</param>
        public static void UpdateMyChecklists(this IApplication application, IEnumerable<int> myChecklistIds)
		{
            if(application != null && application.Context != null && application.Context.Settings != null && myChecklistIds != null)
            {
                // Written in the same comma-separated form that GetMyChecklistIds parses. An empty
                // sequence stores an empty string, which reads back as no favourites.
                application.Context.Settings.SetTextValue("MyChecklistIds", string.Join(",", myChecklistIds));
            }
		}
	}
}
