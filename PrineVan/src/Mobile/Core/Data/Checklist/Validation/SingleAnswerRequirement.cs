/*
 * Base for checks on one stored answer: when the subclass says the answer needs validation, at
 * least one active detail record of a subclass-chosen relationship type must sit under it.
 * Subclasses supply Code, RelationshipEntityName and AnswerNeedsValidation, and may override
 * AnswerHasDetail.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    using Newtonsoft.Json;

    using PrineVan.Mobile.Core.Storage.Orm;
    using PrineVan.Mobile.Core.Storage.Orm.Entity;
    using PrineVan.Mobile.Core.Storage.Orm.Entity.Utilities;

    public abstract class SingleAnswerRequirement : IValidationRequirement<RelationshipEntity>
    {
        public abstract string Code { get; }

        protected abstract string RelationshipEntityName { get; }

        public bool Validate(RelationshipEntity entity)
        {
            var relationshipId = entity.RelationshipId;
            // The merged Data and EditData are round-tripped through JSON to get a typed
            // ChecklistAnswer, matching properties by name.
            var answer = JsonConvert.DeserializeObject<ChecklistAnswer>(JsonConvert.SerializeObject(entity.MergeData(DataTarget.Data | DataTarget.EditData)));

            return !AnswerNeedsValidation(answer) || AnswerHasDetail(relationshipId, RelationshipEntityName);
        }

        internal abstract bool AnswerNeedsValidation(ChecklistAnswer answer);

        protected virtual bool AnswerHasDetail(int parentEntityId, string relationshipEntityName)
        {
            // Counts rows of the named relationship type whose ParentId is the answer's
            // RelationshipId and that are active: EditActive true, or EditActive unset and Active
            // true, so EditActive false hides a row even when Active. Example: ParentId 42,
            // EditActive null, Active true counts.
            var count = Repository.GetCount<RelationshipEntity>(new IEntityPredicateExpression[]
            {
                new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipEntityName == relationshipEntityName),
                new EntityPredicateExpression<RelationshipEntity>(r => r.ParentId == parentEntityId && (r.EditActive == true || (r.EditActive == null && r.Active)))
            });

            return count > 0;
        }
    }
}
