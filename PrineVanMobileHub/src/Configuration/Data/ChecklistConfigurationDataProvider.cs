/*
 * Syncs Checklist rows whose identity is the pair of module name and checklist id. It therefore
 * supplies its own composite key class and a lookup that matches both fields instead of a
 * single-key fetch. Rows are merged by the base sync loop. When a newly created checklist is saved
 * as published, a high-priority command is queued for it.
 */
using System;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue;

namespace PrineVan.Mobile.Hub.Configuration.Data
{
    public class ChecklistConfigurationDataProvider : BaseApplicationConfigurationDataProvider<ChecklistEntity, ChecklistConfigurationDataProvider.ChecklistRemotePrimaryKey>
    {
        public ChecklistConfigurationDataProvider(IHubApiWrapper api = null) : base(api) { }

        protected override string EntityModelName
        {
            get { return "Checklist"; }
        }

        protected override bool TryGetPrimaryKeyFromCsvResult(string[] csvRow, out ChecklistRemotePrimaryKey primaryKey)
        {
            int checklistId;
            // Column 0 is the module and column 1 the checklist id. An empty module or an
            // unparsable id yields a null key, and the row counts as an error.
            if(!string.IsNullOrEmpty(csvRow[0]) && int.TryParse(csvRow[1], out checklistId))
            {
                primaryKey = new ChecklistRemotePrimaryKey(csvRow[0], checklistId);
                return true;
            }
            primaryKey = null;
            return false;
        }

        protected override ChecklistEntity CreateNewEntity(ChecklistRemotePrimaryKey primaryKey)
        {
            // Copies both key parts so that a later lookup by module and id finds this entity.
            return new ChecklistEntity { Module = primaryKey.Module, ChecklistId = primaryKey.ChecklistId };
        }

        protected override bool TryFindExistingEntity(ChecklistRemotePrimaryKey primaryKey, out ChecklistEntity entity)
        {
            try
            {
                // Both predicates are passed to GetSingle. Any exception from the query is treated
                // as not found, so the row is inserted as new.
                entity = Repository.GetSingle<ChecklistEntity>(new EntityPredicateExpression<ChecklistEntity>(c => c.Module == primaryKey.Module), new EntityPredicateExpression<ChecklistEntity>(c => c.ChecklistId == primaryKey.ChecklistId));
            }
            catch(Exception)
            {
                entity = null;
            }
            return (entity != null);
        }

        protected override void OnEntityModified(ChecklistEntity entity, bool isNew)
        {
            base.OnEntityModified(entity, isNew);
            // This runs only on insert. A checklist first saved unpublished and published by a
            // later sync does not queue the command, because isNew is false on that update.
            if(isNew && entity.Published)
            {
                // Passes the entity's Id together with the root checklist id read from column 2.
                CommandRegistrar.RegisterCommand(new NewChecklistCommand(entity.Id, entity.RootChecklistId), Priority.High);
            }
        }

        protected override bool UpdateEntityFromCsvResult(ChecklistEntity entity, string[] csvRow)
        {
            bool isDirty = false;

            int rootChecklistId;
            // Integer columns 2 and 3 that fail to parse leave the stored values untouched.
            if(int.TryParse(csvRow[2], out rootChecklistId) && entity.RootChecklistId != rootChecklistId)
            {
                entity.RootChecklistId = rootChecklistId;
                isDirty = true;
            }

            int rootQuestionId;
            if (int.TryParse(csvRow[3], out rootQuestionId) && entity.RootQuestionId != rootQuestionId)
            {
                entity.RootQuestionId = rootQuestionId;
                isDirty = true;
            }

            // Text columns 4 to 8 follow the same rule: an empty cell keeps the stored value.
            var workflowEntityName = csvRow[4];
            if(!string.IsNullOrEmpty(workflowEntityName) && entity.WorkflowEntityName != workflowEntityName)
            {
                entity.WorkflowEntityName = workflowEntityName;
                isDirty = true;
            }

            var checklistType = csvRow[5];
            if (!string.IsNullOrEmpty(checklistType) && entity.ChecklistType != checklistType)
            {
                entity.ChecklistType = checklistType;
                isDirty = true;
            }

            var title = csvRow[6];
            if (!string.IsNullOrEmpty(title) && entity.Title != title)
            {
                entity.Title = title;
                isDirty = true;
            }

            var checklistCode = csvRow[7];
            if (!string.IsNullOrEmpty(checklistCode) && entity.ChecklistCode != checklistCode)
            {
                entity.ChecklistCode = checklistCode;
                isDirty = true;
            }

            var applicableLocationIds = csvRow[8];
            if (!string.IsNullOrEmpty(applicableLocationIds) && entity.ApplicableLocationIds != applicableLocationIds)
            {
                entity.ApplicableLocationIds = applicableLocationIds;
                isDirty = true;
            }

            // Columns 9 to 11 are flags where only "1" is true. An empty cell sets the flag to
            // false.
            var published = csvRow[9] == "1";
            if(entity.Published != published)
            {
                entity.Published = published;
                isDirty = true;
            }

            var active = csvRow[10] == "1";
            if(entity.Active != active)
            {
                entity.Active = active;
                isDirty = true;
            }

            var archived = csvRow[11] == "1";
            if (entity.Archived != archived)
            {
                entity.Archived = archived;
                isDirty = true;
            }

            return isDirty;
        }

        /// <summary>
        /// Composite key of module and checklist id. It does not override equality; lookups compare
        /// its two fields directly.
        /// </summary>
        public class ChecklistRemotePrimaryKey
        {
            public string Module { get; set; }
            public int ChecklistId { get; set; }

            public ChecklistRemotePrimaryKey(string module, int checklistId)
            {
                this.Module = module;
                this.ChecklistId = checklistId;
            }
        }
    }
}
