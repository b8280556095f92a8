/*
 * Gives each entity a save and delete lifecycle over Repository, tracking in memory whether the
 * instance is persisted or deleted, and calling overridable hooks around each step. Save inserts
 * the first time and updates afterwards. Retrieval from storage marks an instance as persisted
 * through IRetrievableEntity.
 */
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Storage.Orm
{
	public abstract class EntityBase : IEntity, IRetrievableEntity
	{
		/// <summary>
		/// Both flags live only in memory: a newly constructed object stays new until Save succeeds
		/// or WasRetrieved runs.
		/// </summary>
		private bool isPersisted;
		private bool isDeleted;

		public bool IsNew()
		{
			return !HasBeenPersisted();
		}

		protected virtual bool HasBeenPersisted()
		{
			return isPersisted;
		}

		protected virtual void MarkAsPersisted()
		{
			isPersisted = true;
		}

		protected virtual bool HasBeenDeleted()
		{
			return isDeleted;
		}

		/// <summary>
		/// Returns true by default, so Save on a persisted entity issues an update unless a
		/// subclass overrides this.
		/// </summary>
		protected virtual bool HasChanges()
		{
			return true;
		}

		protected virtual void OnSaving(){}
		protected virtual void OnCreating(){}
		protected virtual void OnUpdating(){}

		public virtual bool Save()
		{
			if(HasBeenDeleted())
			{
				return false;
			}

			if(!HasChanges() && HasBeenPersisted())
			{
				return true;
			}

			var saveOperationSucceeded = false;
			OnSaving();

			if(!HasBeenPersisted())
			{
				OnCreating();
				// The dynamic cast makes the Repository call bind to the runtime type, such as
				// RecordEntity. MarkAsPersisted runs only on success, so a failed insert is
				// retried as an insert.
				if(Repository.Create((dynamic)this))
				{
					saveOperationSucceeded = true;
					MarkAsPersisted();
					OnCreated();
				}
			}
			else
			{
				OnUpdating();
				if(Repository.Update((dynamic)this))
				{
					saveOperationSucceeded = true;
					OnUpdated();
				}
			}

			if(saveOperationSucceeded)
			{
				OnSaved();
			}
			return saveOperationSucceeded;
		}
		
		protected virtual void OnCreated(){}
		protected virtual void OnUpdated(){}
		protected virtual void OnSaved(){}

		protected virtual void OnDeleting(){}

		/// <summary>
		/// Returns false for an already deleted entity or a failed repository delete; after a
		/// successful delete, Save returns false for that instance.
		/// </summary>
		public virtual bool Delete()
		{
			if(HasBeenDeleted())
			{
				return false;
			}

			OnDeleting();
			if(Repository.Delete((dynamic)this))
			{
				isDeleted = true;
				OnDeleted();
			}

			return isDeleted;
		}

		protected virtual void OnDeleted(){}

		/// <summary>
		/// Runs after loading from storage, so the next Save updates the row instead of inserting
		/// it.
		/// </summary>
		void IRetrievableEntity.WasRetrieved()
		{
			MarkAsPersisted();
		}
	}
}
