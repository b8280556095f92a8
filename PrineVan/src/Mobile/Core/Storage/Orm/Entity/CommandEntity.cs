/*
 * Stores a queued command as a row, exposing it through IRegisteredCommand with state and priority
 * held as integer columns.
 */
using System;
using SQLite;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity
{
	public class CommandEntity : EntityBase, IRegisteredCommand
	{
		[PrimaryKey, AutoIncrement]
		public int CommandId { get; set; }

		public int StateInt { get; set; }

		/// <summary>
		/// Ignore keeps the enum view out of the table; only StateInt is stored, and each access
		/// casts between int and enum.
		/// </summary>
		[Ignore]
		CommandState IRegisteredCommand.State
		{
			get { return (CommandState)StateInt; }
			set { StateInt = (int)value; }
		}

		public int PriorityInt { get; set; }

		[Ignore]
		Priority IRegisteredCommand.Priority
		{
			get { return (Priority)PriorityInt; }
			set { PriorityInt = (int)value; }
		}

		public string CommandType { get; set; }

		public string Parameters { get; set; }

		public DateTime? DelayUntil { get; set; }

		/// <summary>
		/// Delegates to EntityBase.Save, so it returns false for a deleted entity or a failed
		/// repository call.
		/// </summary>
		public bool CommitChanges()
		{
			return Save();
		}
	}
}
