/*
 * Tracks at most one locked record per perspective, one in the foreground and one in the
 * background, as a single shared instance. Locking replaces whatever record a perspective held,
 * unlocking clears it, and IsLocked compares record ids against the held records. Every read and
 * write of the two slots goes through one private lock object. Callers reach the members only
 * through IRecordLocker, since they are implemented explicitly.
 */
using System;
using System.Threading;

namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Cache
{
    public class ApplicationRecordLocker : IRecordLocker
    {
        private readonly Object syncObject;
        private static IRecordLocker instance;

        #region Properties

        /// <summary>
        /// Each slot holds at most one record, so locking a second record in the same perspective
        /// releases the first without notice.
        /// </summary>
        private RecordEntity ForegroundRecord { get; set; }
        private RecordEntity BackgroundRecord { get; set; }
        
        #endregion

        #region Constructor

        private ApplicationRecordLocker()
        {
            this.syncObject = new Object();
        }

        #endregion

        #region IRecordLocker Members

        bool IRecordLocker.IsLocked(int id, RecordLockPerspective perspective)
        {
            return IsLocked(id, perspective);
        }

        /// <summary>
        /// Matches by RecordId rather than by object, so a different instance with the same id
        /// counts as locked. With record 5 in the foreground, IsLocked(5, Background) is false and
        /// IsLocked(5, All) is true. Any other perspective returns false without taking the lock.
        /// </summary>
        private bool IsLocked(int id, RecordLockPerspective perspective)
        {
            switch (perspective)
            {
                case RecordLockPerspective.Foreground:
                    lock(this.syncObject)
                    {
                        return (ForegroundRecord != null && ForegroundRecord.RecordId == id);
                    }
                case RecordLockPerspective.Background:
                    lock(this.syncObject)
                    {
                        return (BackgroundRecord != null && BackgroundRecord.RecordId == id);
                    }
                case RecordLockPerspective.All:
                    lock(this.syncObject)
                    {
                        return ((ForegroundRecord != null && ForegroundRecord.RecordId == id) ||
                            (BackgroundRecord != null && BackgroundRecord.RecordId == id));
                    }
                default:
                    return false;
            }
        }

        void IRecordLocker.Lock(RecordEntity record, RecordLockPerspective perspective)
        {
            Lock(record, perspective);
        }

        /// <summary>
        /// Passing null clears the slot, the same as Unlock for that perspective. All sets both
        /// slots to the same record, and any other perspective changes nothing.
        /// </summary>
        private void Lock(RecordEntity record, RecordLockPerspective perspective)
        {
            switch (perspective)
            {
                case RecordLockPerspective.Foreground:
                    lock(this.syncObject)
                    {
                        ForegroundRecord = record;
                    }
                    break;
                case RecordLockPerspective.Background:
                    lock(this.syncObject)
                    {
                        BackgroundRecord = record;
                    }
                    break;
                case RecordLockPerspective.All:
                    lock(this.syncObject)
                    {
                        ForegroundRecord = record;
                        BackgroundRecord = record;
                    }
                    break;
            }
        }

        void IRecordLocker.Unlock(RecordLockPerspective perspective)
        {
            Unlock(perspective);
        }

        /// <summary>
        /// Takes no record, so it clears the slot whatever record it holds, even one locked by
        /// other code.
        /// </summary>
        private void Unlock(RecordLockPerspective perspective)
        {
            switch (perspective)
            {
                case RecordLockPerspective.Foreground:
                    lock(this.syncObject)
                    {
                        ForegroundRecord = null;
                    }
                    break;
                case RecordLockPerspective.Background:
                    lock(this.syncObject)
                    {
                        BackgroundRecord = null;
                    }
                    break;
                case RecordLockPerspective.All:
                    lock(this.syncObject)
                    {
                        ForegroundRecord = null;
                        BackgroundRecord = null;
                    }
                    break;
            }
        }
        #endregion

        #region Singleton

        /// <summary>
        /// Created on first access; the private constructor makes this the only source of the
        /// instance, so every caller shares the same two slots.
        /// </summary>
        public static IRecordLocker Instance
        {
            get
            {

                if (ApplicationRecordLocker.instance == null)
                {
                    ApplicationRecordLocker.instance = new ApplicationRecordLocker();
                }

                return ApplicationRecordLocker.instance;

            }
        }
        #endregion
    }
}
