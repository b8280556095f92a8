/*
 * Keeps a registry of handler providers that map queued commands to handlers, lists the command
 * type names known here, and turns command states into display names. Providers must be registered
 * before GetCommandHandler can find anything. They are asked in registration order, and the first
 * one that answers wins.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.CommandQueue.Handler;

namespace PrineVan.Mobile.Core.CommandQueue.Command
{
	public static class CommandUtilities
	{
		private static ICollection<ICommandHandlerProvider> Providers { get; set; } 

		/// <summary>
		/// Null providers are ignored. The list is created on the first registration, and
		/// registering the same provider twice adds it twice.
		/// </summary>
		public static void RegisterCommandHandlerProvider(ICommandHandlerProvider provider)
		{
			if (provider != null)
			{
				if (Providers == null)
				{
					Providers = new List<ICommandHandlerProvider>();
				}

				Providers.Add(provider);
			}
		}

		public static ICommandHandler GetCommandHandler(this IRegisteredCommand command, IApplication application)
		{ 
			if (Providers != null)
			{
				ICommandHandler handler = null;
				foreach (var provider in Providers)
				{
					if (provider.TryGetCommandHandler(command,application, out handler))
					{
						return handler;
					}
				}
			}

			// Reached when no provider is registered or none claims the command, so callers must
			// handle null.
			return null;
		}
		
		#region Command Type
		public static IEnumerable<string> GetCommandTypes()
		{
			yield return "PushRecordCommand";
			yield return "PullRecordCommand";
			yield return "PullResponsibilitiesCommand";
			yield return "AttachmentEntityPushDataSyncCommand";
            yield return "HasConfigurationUpdatedCommand";
            yield return "MessageEntityPushDataSyncCommand";
            yield return "LogEntityPushDataSyncCommand";
            yield return "StatisticEntityPushDataSyncCommand";
		    yield return "ChecklistEntityDownloadCommand";
		    yield return "RemoveRecordCommand";
		    yield return "NewChecklistCommand";
		}
		#endregion

		#region State Names
		public static string GetName(this CommandState state)
		{
			// Any state outside the four named below keeps the "Unknown" text.
			string name = "Unknown";
			switch (state)
			{
				case CommandState.Failed:
					name = "Failed";
					break;
				case CommandState.Pending:
					name = "Pending";
					break;
				case CommandState.Running:
					name = "Running";
					break;
				case CommandState.Succeeded:
					name = "Succeeded";
					break;
			}
			return name;
		}
		#endregion
	}
}
