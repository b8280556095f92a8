/*
 * Feeds hub sync JSON into the device parsers and checks what lands in local storage through the
 * static Repository, which HubTestHost points at a fresh database per test. Most tests pull record
 * 501 at version 1, edit it on the device, then parse a version 2 answer. Which side wins depends
 * on whether the server or the device changed the workflow state. The last test checks the
 * commands queued when the user's assigned records are compared with stored ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Api.Data.Parser;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// The sync answers of the hub turned into local records and queued commands.
    /// </summary>
    public class HubParserTests : IDisposable
    {
        /// <summary>
        /// Record 501 at version 1, with one Witness child (sync id 9001) and a ReportedBy
        /// reference given only by its id.
        /// </summary>
        private const string Pulled = @"{""Id"":501,""EntityName"":""Incident"",""StateName"":""Submitted"",""Version"":1,
  ""Fields"":{""Title"":""Spill"",""Number"":""INC-1""},
  ""Relationships"":{""Witness"":[{""Id"":9001,""EntityName"":""Witness"",""Fields"":{""Name"":""Ann""}}],
                     ""ReportedBy"":[{""Id"":""6f9619ff-8b86-d011-b42d-00cf4fc964ff"",""EntityName"":""Person""}]}}";

        private readonly HubTestHost host = new HubTestHost();

        public void Dispose()
        {
            host.Dispose();
        }

        private bool Parse(string json)
        {
            // Deserializes the JSON into the response type and returns the parser's success flag,
            // which every caller asserts.
            return new EntityDataResponseParser(host.Application).TryParseResponse(JsonConvert.DeserializeObject<EntityDataResponse>(json));
        }

        /// <summary>
        /// Looks up by the server's id (SyncId), not by the local RecordId.
        /// </summary>
        private static RecordEntity Record(int syncId)
        {
            return Repository.GetSingle<RecordEntity>(new EntityPredicateExpression<RecordEntity>(r => r.SyncId == syncId));
        }

        private static RelationshipEntity Witness()
        {
            return Repository.GetSingle<RelationshipEntity>(new EntityPredicateExpression<RelationshipEntity>(r => r.SyncId == 9001));
        }

        /// <summary>
        /// Pulls the record once, then changes it on the device as given and saves it.
        /// </summary>
        private RecordEntity PulledAndChanged(Action<RecordEntity> change)
        {
            Assert.True(Parse(Pulled));
            var record = Record(501);
            change(record);
            Assert.True(record.Save());
            return record;
        }

        /// <summary>
        /// Version 2 of record 501 in the given state, with only a new Title and no relationships.
        /// </summary>
        private static string Second(string state)
        {
            return @"{""Id"":501,""EntityName"":""Incident"",""StateName"":""" + state + @""",""Version"":2,""Fields"":{""Title"":""Server""}}";
        }

        [Fact]
        public void APulledRecordIsCreatedWithItsChildrenAndReferences()
        {
            Assert.True(Parse(Pulled));

            var record = Record(501);
            Assert.Equal("Submitted", record.WorkflowEntityStateName);
            // A first pull sets the local state and the last synced state to the same value.
            Assert.Equal("Submitted", record.SyncWorkflowEntityStateName);
            Assert.Equal(1, record.SyncVersion);
            // Number goes to SyncNumber, while Title stays in the synced field data.
            Assert.Equal("INC-1", record.SyncNumber);
            Assert.Equal("Spill", (string)record.SyncRecordData["Title"]);
            // The reference is stored in the synced data under the relationship name, as the
            // referenced record's id.
            Assert.Equal("6f9619ff-8b86-d011-b42d-00cf4fc964ff", (string)record.SyncRecordData["ReportedBy"]);

            var witness = Witness();
            Assert.Equal("Witness", witness.RelationshipName);
            // Children link to the parent by its local RecordId, not by the server id 501.
            Assert.Equal(record.RecordId, witness.ParentId);
            Assert.Equal("Ann", (string)witness.SyncRelationshipData["Name"]);
        }

        [Fact]
        public void InTheSameStateServerDataIsTakenAndLocalChangesKept()
        {
            PulledAndChanged(r => r.RecordData = new Dictionary<string, object> { { "Title", "Local" } });

            Assert.True(Parse(Second("Submitted")));

            var record = Record(501);
            Assert.Equal(2, record.SyncVersion);
            Assert.Equal("Server", (string)record.SyncRecordData["Title"]);
            Assert.Equal("Local", (string)record.RecordData["Title"]);
            // The second answer lists no Witness, so the child synced earlier is marked inactive
            // on the sync side.
            Assert.False(Witness().SyncActive);
        }

        [Fact]
        public void WhenOnlyTheServerMovedTheStateLocalChangesAreDropped()
        {
            PulledAndChanged(r => r.RecordData = new Dictionary<string, object> { { "Title", "Local" } });

            Assert.True(Parse(Second("Closed")));

            var record = Record(501);
            Assert.Equal("Closed", record.WorkflowEntityStateName);
            Assert.Equal("Server", (string)record.SyncRecordData["Title"]);
            // The state follows the server and the device's edits are cleared.
            Assert.Empty(record.RecordData);
        }

        [Fact]
        public void WhenTheDeviceMovedTheStateTheServerCopyWaits()
        {
            PulledAndChanged(r => r.WorkflowEntityStateName = "Closed");

            Assert.True(Parse(Second("Submitted")));

            var record = Record(501);
            Assert.Equal("Closed", record.WorkflowEntityStateName);
            // Neither the version nor the synced data advance while the device's own state change
            // is pending.
            Assert.Equal(1, record.SyncVersion);
            Assert.Equal("Spill", (string)record.SyncRecordData["Title"]);
        }

        [Fact]
        public void ResponsibilitiesPullUnknownRecordsAndRemoveSyncedOnesNoLongerListed()
        {
            // Both records count as already synced. Id 7 is missing from the list below, and id 8
            // is listed with the same version.
            var gone = new RecordEntity { WorkflowEntityName = "Incident", WorkflowEntityStateName = "Submitted", SyncId = 7, SyncVersion = 3, Active = true, SyncActive = true };
            var kept = new RecordEntity { WorkflowEntityName = "Incident", WorkflowEntityStateName = "Submitted", SyncId = 8, SyncVersion = 2, Active = true, SyncActive = true };
            Assert.True(gone.Save());
            Assert.True(kept.Save());
            var list = JsonConvert.DeserializeObject<List<EntityResponsibility>>(
                @"[{""Id"":8,""EntityName"":""Incident"",""Version"":2},{""Id"":99,""EntityName"":""Incident"",""Version"":1}]");

            Assert.True(new EntityResponsibilityParser(host.Application).TryParseResponse(list));

            var queued = Repository.GetCollection<CommandEntity>().Select(c => c.CommandType + ":" + c.Parameters).ToList();
            // Pull parameters are entity name, server id and version, comma-separated, so the
            // unknown record 99 gives Incident,99,1.
            Assert.Contains("PullRecordCommand:Incident,99,1", queued);
            // A removal names the local RecordId, not the server id 7.
            Assert.Contains("RemoveRecordCommand:" + gone.RecordId, queued);
            Assert.DoesNotContain("RemoveRecordCommand:" + kept.RecordId, queued);
            // Record 8 matches on version 2, so it gets no pull either.
            Assert.DoesNotContain(queued, c => c.StartsWith("PullRecordCommand:Incident,8,"));
        }
    }
}
