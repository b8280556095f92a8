using System.Collections.Generic;
using System.IO;
using PrineVan.Mobile.Core.Storage.Orm.Entity;


namespace PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities
{
    /// <summary>
    /// Extension methods for the attachment entity class
    /// </summary>
    public static class AttachmentEntityUtilities
    {
        /* Constant Values */

        /// <summary>
        /// Attachment entity type constant, for use in relationship settings
        /// </summary>
        public const string ATTACHMENT_ENTITYTYPE = "File";

        /// <summary>
        /// Attachment type constant
        /// </summary>
        public const string ATTACHMENTTYPE_DOCUMENT = "Document";

        /// <summary>
        /// Attachment type constant
        /// </summary>
        public const string ATTACHMENTTYPE_IMAGE = "Image";


        /* Methods */

        /// <summary>
        /// Finds all attachments for a given parent
        /// </summary>
        /// <typeparam name="TParentEntity"> Supplies the type of the parent entity that holds the attachment </typeparam>
        /// <param name="parentId"> Supplies the id of the parent </param>
        /// <param name="includeInactive"> Supplies a value indicating whether or not inactive attachments should be included </param>
        /// <param name="filters"> Supplies any additional filters that should be present on the queried attachments </param>
        /// <returns> Yields the attachments associated with the given parent </returns>
        public static IEnumerable<AttachmentEntity> GetAttachments<TParentEntity>(int parentId, bool includeInactive, params IEntityPredicateExpression[] filters) where TParentEntity : IEntity
        {
            // The parent type string is the type name of TParentEntity, for example
            // "RecordEntity".
            return GetAttachmentsInternal(EntityParentUtilities.GetParentType<TParentEntity>(), parentId, false, includeInactive, filters);
        }

        /// <summary>
        /// Finds all attachments for a given parent
        /// </summary>
        /// <param name="parentType"> Supplies the string identifier of the parent type </param>
        /// <param name="parentId"> Supplies the id of the parent </param>
        /// <param name="includeInactive"> Supplies a value indicating whether or not inactive attachments should be included </param>
        /// <param name="filters"> Supplies any additional filters that should be present on the queried attachments </param>
        /// <returns> Yields the attachments associated with the given parent </returns>
        public static IEnumerable<AttachmentEntity> GetAttachments(string parentType, int parentId, bool includeInactive, params IEntityPredicateExpression[] filters)
        {
            // Use this overload when the parent type is only known as a string.
            return GetAttachmentsInternal(parentType, parentId, false, includeInactive, filters);
        }

        /// <summary>
        /// Finds all attachments for a given root parent
        /// </summary>
        /// <param name="rootParentType"> Supplies the string identifier of the parent type </param>
        /// <param name="rootParentId"> Supplies the id of the parent </param>
        /// <param name="filters"> Optionsal additional filters on the attachments </param>
        /// <returns> Yields the attachments associated with the given root parent </returns>
        public static IEnumerable<AttachmentEntity> GetAllActiveAttachments(string rootParentType, int rootParentId, params IEntityPredicateExpression[] filters)
        {
            // Always excludes inactive attachments and matches on the root parent, so attachments
            // anywhere under that root are returned.
            return GetAttachmentsInternal(rootParentType, rootParentId, true, false, filters);
        }

        /// <summary>
        /// Finds all attachments for a given root parent
        /// </summary>
        /// <param name="parentType"> Supplies the string identifier of the parent type </param>
        /// <param name="rootParentId"> Supplies the id of the parent </param>
        /// <param name="rootParent"> Supplies a value indicating whether or not the parent type/id  pair represent root parent values </param>
        /// <param name="includeInactive"> Supplies a value indicating whether or not inactive attachments should be included </param>
        /// <param name="filters"> Supplies any additional filters that should be present on the queried attachments </param>
        /// <returns> Yields the attachments associated with the given root parent </returns>
        private static IEnumerable<AttachmentEntity> GetAttachmentsInternal(string parentType, int parentId, bool rootParent, bool includeInactive, params IEntityPredicateExpression[] filters)
        {
            List<IEntityPredicateExpression> filterList = new List<IEntityPredicateExpression>();


            // When rootParent is true the values are matched against the root parent columns
            // instead of the direct parent columns.
            if (rootParent)
            {
                filterList.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.RootParentId == parentId));
                filterList.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.RootParentType == parentType));
            }
            else
            {
                filterList.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.ParentId == parentId));
                filterList.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.ParentType == parentType));
            }


            // "Inactive" means the attachment was removed while editing or is inactive. Both are
            // included only on request.
            if (!includeInactive)
            {
                filterList.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.EditActive == null || a.EditActive == true));
                filterList.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.Active));
            }


            // SyncActive is filtered even when inactive attachments are included, so attachments
            // with SyncActive set to false are never returned.
            filterList.Add(new EntityPredicateExpression<AttachmentEntity>(a => a.SyncActive == null || a.SyncActive == true));


            if (filters != null)
            {
                // Extra filters are added after the built-in ones. A null params array is allowed.
                filterList.AddRange(filters);
            }


            // What comes back is the repository's collection, so callers see no cached list.
            return Repository.GetCollection<AttachmentEntity>(filterList);
        }


        /// <summary>
        /// Removes an attachment that was created while editing, i.e. that was not downloaded from an external source
        /// </summary>
        /// <param name="attachment"> Supplies the attachment to remove </param>
        /// <returns> <c>True</c> if the attachment was successfully removed, <c>false</c> otherwise </returns>
        /// <remarks> Assumes that the file should only exist in application-temporary memory, so it doesn't clean up actual files </remarks>
        public static bool RemoveWhileEdit(this AttachmentEntity attachment)
        {
            // A null attachment is not an error. It just reports that nothing was removed.
            if (attachment != null)
            {
                // This is a soft delete: the attachment stays stored but is hidden from every
                // active-attachment query. Dirty marks it for saving and sync.
                attachment.EditActive = false;
                attachment.Dirty = true;
                return attachment.Save();
            }


            return false;
        }


        /// <summary>
        /// Gets the parent document pointed to by this attachment entity
        /// </summary>
        /// <returns> The referenced parent document, or <c>null</c> if no parent exists </returns>
        public static ISyncedEntity GetParentSyncedEntity(this AttachmentEntity attachment)
        {
            if (attachment == null)
            {
                return null;
            }


            // Only record and relationship parents are resolved. Any other parent type yields
            // null.
            if (attachment.ParentType == EntityParentUtilities.GetParentType<RecordEntity>())
            {
                return Repository.GetSingle<RecordEntity, int>(attachment.ParentId);
            }
            else if (attachment.ParentType == EntityParentUtilities.GetParentType<RelationshipEntity>())
            {
                return  Repository.GetSingle<RelationshipEntity, int>(attachment.ParentId);
            }


            return null;
        }


        /// <summary>
        /// Parses out the filename portion from a file path
        /// </summary>
        /// <param name="path"> Supplies the file path </param>
        /// <returns> The filename portion of the file path; for example the file <c>"./readme.txt"</c> yields <c>"readme.txt"</c> as the filename </returns>
        public static string ParseFileName(string path)
        {
            // A null path gives an empty name instead of throwing.
            if (path == null)
            {
                return string.Empty;
            }


            return Path.GetFileName(path);
        }
    }
}
