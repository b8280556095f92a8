/*
 * Drives editing of a relationship entity that belongs to a parent record or relationship.
 * Activation changes are kept in EditActive until an explicit save commits them to Active. Value
 * changes made after the form loads, and changes to EditActive, also mark the root record dirty,
 * so record-level checks such as HasDataToSubmit and the recovery prompt take them into account.
 * The configuration context combines this form's providers with the context passed in from the
 * enclosing form.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;
using PrineVan.Mobile.Core.UI.Container;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public class RelationshipController : BaseEntityController<RelationshipEntity>
    {
        protected IConfigurationContext NestedConfigurationContext { get; set; }

        /// <summary>
        /// Copies parent and root identity from parentInfo and marks the new relationship Active
        /// and Dirty.
        /// </summary>
        public static RelationshipEntity CreateNewRelationship(EntityParentInformation parentInfo, string relationshipName, string relationshipEntityName)
        {
            RelationshipEntity entity = new RelationshipEntity
            {
                ParentId = parentInfo.ParentId,
                ParentType = parentInfo.ParentType,
                RootParentId = parentInfo.RootParentId,
                RootParentType = parentInfo.RootParentType,
                RelationshipName = relationshipName,
                RelationshipEntityName = relationshipEntityName,
                RelationshipData = new Dictionary<string, object>(),
                EditRelationshipData = new Dictionary<string, object>(),
                SyncRelationshipData = new Dictionary<string, object>(),
                Active = true,
                Dirty = true
            };
            return entity;
        }

        public RelationshipController(RelationshipEntity entity, IConfigurationContext nestedConfigContext)
            : base(entity)
        {
            NestedConfigurationContext = nestedConfigContext;
        }

        public IEnumerable<IContainerControl> BuildChildContainers(IContainerBuilder containerBuilder, IEnumerable<IContainer> containers)
        {
            return BuildContainers(containerBuilder, containers);
        }

        public void UpdateEditActive(bool editActive)
        {
            // Acts only when the pending value really changes, so repeated calls with the same
            // value do not save or mark anything dirty.
            if (Entity != null && (!Entity.EditActive.HasValue || Entity.EditActive.Value != editActive))
            {
                Entity.EditActive = editActive;
                Entity.Dirty = true;
                Entity.Save();

                // Dirtiness is carried up to the root record.
                MarkRootParentAsDirty();
            }
        }

        protected override IConfigurationContext CreateConfigurationContext(IEnumerable<IValueProvider> providers)
        {
            FormConfigurationContext formContext = new FormConfigurationContext(providers);
            // Combines this form's value providers with the enclosing context given at
            // construction.
            return new CompositeConfigurationContext(formContext, NestedConfigurationContext);
        }

        protected override void GetParentInformationForRelationship(out string parentType, out int parentId, out string rootParentType, out int rootParentId)
        {
            rootParentType = Entity.RootParentType;
            rootParentId = Entity.RootParentId;
            // This relationship becomes the parent of any nested relationship, while the root
            // stays the same.
            parentType = EntityParentUtilities.GetParentType<RelationshipEntity>();
            parentId = Entity.RelationshipId;
        }

        protected override void OnPreExplicitSave()
        {
            // A pending activation is committed to Active and cleared before the base save runs.
            if (Entity.EditActive != null)
            {
                Entity.Active = Entity.EditActive.Value;
                Entity.EditActive = null;
            }

            base.OnPreExplicitSave();
        }

        protected override void OnValueChangeComplete(IValueProvider provider, bool changed)
        {
            base.OnValueChangeComplete(provider, changed);

            // Changes made while the form is still loading do not mark the root record dirty.
            if (changed && FormLoaded)
            {
                MarkRootParentAsDirty();
            }
        }

        protected override bool ValidateInternal(bool needReset = false, bool isSilent = false)
        {
            Validator.SetNeedsHighlighting(!isSilent);
            // Validation runs only when the effective active state is true: EditActive if it is
            // set, otherwise Active. For example, Active true with EditActive false skips
            // validation and gives true. The result is stored in Valid and saved.
            bool validationSuccess = (Entity.EditActive == null && Entity.Active) || (Entity.EditActive != null && Entity.EditActive.Value) ? base.ValidateInternal(needReset, isSilent) : true;
            Entity.Valid = validationSuccess;
            Entity.Save();
            return validationSuccess;
        }

        protected override RelationshipEntity GetEntityByPrimaryKey(RelationshipEntity entity)
        {
            return Repository.GetSingle<RelationshipEntity, int>(entity.RelationshipId);
        }

        private void MarkRootParentAsDirty()
        {
            // Only roots of the record type are marked; any other root type is left alone.
            if (Entity.RootParentType == EntityParentUtilities.GetParentType<RecordEntity>())
            {
                RecordEntity entity = Repository.GetSingle<RecordEntity, int>(Entity.RootParentId);
                entity.Dirty = true;
                entity.Save();
            }
        }
    }
}
