/*
 * Reads checklist questions from the repository, either a parent's direct children in ListOrder
 * or, with the recursive flag, the whole subtree in depth-first order. Each level runs its own
 * query.
 */
using System.Collections.Generic;
using System.Linq;

using PrineVan.Mobile.Core.Data.Checklist;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Application.Data.Checklist
{
    public class AndroidChecklistQuestionProvider : ChecklistQuestionProvider
    {
        public override IEnumerable<IChecklistQuestion> GetChildrenQuestions(int parentId, bool recursive)
        {
            var predicates = new List<IEntityPredicateExpression>();
            var sortClauses = new List<IEntitySortClause>();

            // Direct children of parentId are matched; with the recursive flag, each is followed by
            // its own descendants.
            predicates.Add(new EntityPredicateExpression<QuestionEntity>(q => q.ParentQuestionId == parentId));
            sortClauses.Add(new EntitySortClause("ListOrder"));

            var results = Repository.GetCollection<QuestionEntity>(predicates.ToArray(), sortClauses.ToArray());

            // SelectMany is deferred, so child queries run only when the result is enumerated;
            // children A and B with A1 under A give A, A1, B.
            return recursive ? results.SelectMany(q => GetChildrenQuestions(q.QuestionId, true).Prepend(q)) : results;
        }

        public override IChecklistQuestion GetQuestionById(int id)
        {
            // Looks the question up by its integer key through the repository.
            return Repository.GetSingle<QuestionEntity, int>(id);
        }
    }
}
