namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Cache
{
    /// <summary>
    /// All is zero, so it is the default perspective.
    /// </summary>
    public enum RecordLockPerspective
    {
        All = 0,
        Foreground,
        Background,

        // The names the hub's command handlers use: their own lock on a record being sent or
        // pulled is the Foreground one; the lock an open screen holds is the Background one.
        CommandHandler = Foreground,
        ServerUp = Foreground,
        Auto = Background,

        // The names the Android screens use: a record being synced (its row shows a spinner and
        // it cannot be opened) is held by the Foreground lock; unlocking the application releases
        // the lock the closed form held.
        Record = Foreground,
        WorkOffline = Foreground,
        Unlock = Background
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
