using System;
using System.IO;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.SQLite;
using SQLite;
using Xunit;

namespace PrineVan.Tests
{
    public class CipherStorageTests
    {
        [Fact]
        public void RecordIsReadBackWithTheKeyAndTheFileIsRefusedWithoutIt()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            try
            {
                using (var storage = new SQLiteApplicationStorage(path, "s3cret", EmptySettingProvider.Instance))
                {
                    Repository.Context = storage;
                    var record = new RecordEntity { WorkflowEntityName = "Incident", WorkflowEntityStateName = "Draft", Title = "Spill", Active = true };
                    Assert.True(record.Save());
                    var read = Repository.GetSingle<RecordEntity, int>(record.RecordId);
                    Assert.Equal("Spill", read.Title);
                }

                using (var plain = new SQLiteConnection(path))
                {
                    var error = Assert.Throws<SQLiteException>(() => plain.Execute("SELECT count(*) FROM sqlite_master"));
                    Assert.Equal(SQLite3.Result.NonDBFile, error.Result);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
