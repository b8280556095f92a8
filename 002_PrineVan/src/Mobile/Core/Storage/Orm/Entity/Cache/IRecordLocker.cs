namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Cache
{
    /// <summary>
    /// All is zero, so it is the default perspective.
    /// </summary>
    public enum RecordLockPerspective
    {
        All = 0,
        Foreground,
        Background
    }

    public interface IRecordLocker
    {
        bool IsLocked(int id, RecordLockPerspective perspective);

        void Lock(RecordEntity record, RecordLockPerspective perspective);

        /// <summary>
        /// Unlock takes only a perspective, so it releases whatever that perspective holds.
        /// </summary>
        void Unlock(RecordLockPerspective perspective);
    }
}
