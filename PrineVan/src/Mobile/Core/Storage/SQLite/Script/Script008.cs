/*
 * Upgrade script 8 marks each active Answer relationship as valid. Where its root record exists
 * and is not dirty, an EditActive of true is cleared to null, and the relationship is then saved
 * through the Repository.
 */
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Core.Storage.SQLite.Script
{
    public class Script008 : ISQLiteApplicationStorageUpgradeScript
    {
        #region ISQLiteApplicationStorageUpgradeScript Members

        public int ScriptVersionNumber
        {
            get { return 8; }
        }

        public void RunScript(SQLiteConnection connection)
        {
            var relationships = Repository.GetCollection<RelationshipEntity>(
                new EntityPredicateExpression<RelationshipEntity>(r => r.Active),
                new EntityPredicateExpression<RelationshipEntity>(r => r.RelationshipEntityName == "Answer"));

            foreach (var relationship in relationships)
            {
                var record = Repository.GetSingle<RecordEntity, int>(relationship.RootParentId);

                relationship.Valid = true;

                // For example, a clean record with EditActive true ends with null, while false or
                // null stay as they are. A missing or dirty record leaves only Valid changed.
                if (record != null && record.Dirty == false)
                {
                    if (relationship.EditActive.HasValue)
                    {
                        if(relationship.EditActive == true)
                            relationship.EditActive = null;
                    }
                }

                relationship.Save();
            }
        }

        #endregion
    }
}
