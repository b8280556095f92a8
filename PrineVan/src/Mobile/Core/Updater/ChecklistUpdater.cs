using System.Collections.Generic;

using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Updater
{
	/// <summary>
	/// Base class for checking the whether there has been an update for a
	/// remote Checklist.
	/// </summary>
	public abstract class ChecklistUpdater : IPerformUpdates
	{
		/// <summary>
		/// The settings provider
		/// </summary>
		protected ISettingProvider settings;

		/// <summary>
		/// Creates the object to check for updates
		/// </summary>
		/// <param name="settingProvider">The setting provider</param>
		public ChecklistUpdater(ISettingProvider settingProvider)
		{
			this.settings = settingProvider;
		}

		/// <summary>
		/// Determines if this objects is in a state to update Checklist
		/// </summary>
		/// <returns></returns>
		public bool IsReady()
		{
			// Updates are possible only when the audit module is configured.
			return ApplicationConfigurationUtilities.HasModule(ApplicationModules.Audit);
		}

		/// <summary>
		/// Checks if any Checklist have been updated
		/// </summary>
		public void Update()
		{
			// Queues one download command per id; the same id returned twice is queued twice.
			foreach (var checklistId in this.GetReadyToUpdateIds(this.settings))
			{
				var command = new ChecklistEntityDownloadCommand(checklistId);
				CommandRegistrar.RegisterCommand(command);
			}
		}

		/// <summary>
		/// Called by derived classes to determine which checklist are
		/// ready to be updated.
		/// </summary>
		/// <param name="settings">The settings to check against.</param>
		/// <returns></returns>
		protected abstract IEnumerable<int> GetReadyToUpdateIds(ISettingProvider settings);
	}
}
