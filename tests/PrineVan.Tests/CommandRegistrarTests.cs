using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Messaging;
using PrineVan.Mobile.Core.Messaging.Messages;
using PrineVan.Mobile.Core.Service.Job;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.SQLite;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Commands queued in storage by the registrar and moved through their states by the queue
    /// job and the core handlers, as the app registers them at start.
    /// </summary>
    public class CommandRegistrarTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly SQLiteApplicationStorage storage;
        /// <summary>
        /// Filled in send order by Recorder; tests compare the whole list, so any extra broadcast
        /// fails them.
        /// </summary>
        private readonly List<string> messages = new List<string>();
        private readonly IApplication application;

        static CommandRegistrarTests()
        {
            // A static constructor runs once, before the first test instance, so handlers can be
            // resolved in every test.
            CommandUtilities.RegisterCommandHandlerProvider(new CoreCommandHandlerProvider());
        }

        /// <summary>
        /// Stand-in for the host application: ready, unlocked, with a context and the test storage.
        /// </summary>
        public class HostApplication : DispatchProxy
        {
            public object Storage;

            /// <summary>
            /// Calls are answered by member name, and property reads arrive as get_ accessors. Any
            /// member not listed returns null.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case "IsReady": return true;
                    case "IsLocked": return false;
                    case "get_Storage": return Storage;
                    // Each read makes a new proxy typed as IApplicationContext, whose Storage
                    // field is never set.
                    case "get_Context": return Create<IApplicationContext, HostApplication>();
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Records the command state messages the app broadcasts.
        /// </summary>
        private sealed class Recorder : IMessageSender
        {
            private readonly List<string> sent;
            public Recorder(List<string> sent) { this.sent = sent; }
            /// <summary>
            /// QueueMessage and SendQueuedMessages discard messages, so only immediate sends are
            /// recorded.
            /// </summary>
            public void SendMessage(IMessage message) { sent.Add(message.Name + ":" + message.MessageContent); }
            public void QueueMessage(IMessage message) { }
            public void SendQueuedMessages() { }
        }

        public CommandRegistrarTests()
        {
            storage = new SQLiteApplicationStorage(path, "k", EmptySettingProvider.Instance);
            Repository.Context = storage;
            application = DispatchProxy.Create<IApplication, HostApplication>();
            ((HostApplication)(object)application).Storage = storage;
            ApplicationMessageSender.DefaultSender = new Recorder(messages);
        }

        public void Dispose()
        {
            // Cleared so the recorder of this test does not receive later broadcasts.
            ApplicationMessageSender.DefaultSender = null;
            storage.Dispose();
            File.Delete(path);
        }

        private static IRegisteredCommand Stored(int commandId)
        {
            // Reads the row again on each call, so it shows the state as currently stored.
            return Repository.GetSingle<CommandEntity, int>(commandId);
        }

        private int SavedRecord()
        {
            // SyncActive starts true, so a removal that clears it can be observed.
            var record = new RecordEntity { WorkflowEntityName = "Incident", WorkflowEntityStateName = "Submitted", SyncWorkflowEntityStateName = "Submitted", Title = "Spill", Active = true, SyncActive = true };
            Assert.True(record.Save());
            return record.RecordId;
        }

        [Fact]
        public void RegisteredCommandsWaitPendingByPriorityAndDuplicatesAreReused()
        {
            int download, remove, again;

            Assert.Equal(RegisterCommandResult.Registered, CommandRegistrar.RegisterCommand(new ChecklistEntityDownloadCommand(5), Priority.Low, out download));
            Assert.Equal(RegisterCommandResult.Registered, CommandRegistrar.RegisterCommand(new RemoveRecordCommand(9), Priority.High, out remove));
            Assert.Equal(CommandState.Pending, Stored(download).State);
            Assert.Equal(Priority.Low, Stored(download).Priority);
            Assert.Equal("9", Stored(remove).Parameters);
            // The high-priority removal comes first although the low-priority download was
            // registered before it.
            Assert.Equal(remove, CommandRegistrar.GetNextCommand().CommandId);

            Assert.Equal(RegisterCommandResult.Duplicate, CommandRegistrar.RegisterCommand(new ChecklistEntityDownloadCommand(5), Priority.High, out again));
            Assert.Equal(download, again);
            // The duplicate added no row, even though it asked for a different priority.
            Assert.Equal(2, Repository.GetCount<CommandEntity>());

            // A failed download is handed back unless the caller asks to register it anew.
            var failed = Stored(download);
            failed.State = CommandState.Failed;
            Assert.True(failed.CommitChanges());
            // The fourth argument decides: false hands back the failed row, true registers a new
            // one.
            Assert.Equal(RegisterCommandResult.Duplicate, CommandRegistrar.RegisterCommand(new ChecklistEntityDownloadCommand(5), Priority.High, false, out again));
            Assert.Equal(download, again);
            Assert.Equal(RegisterCommandResult.Registered, CommandRegistrar.RegisterCommand(new ChecklistEntityDownloadCommand(5), Priority.High, true, out again));
            Assert.NotEqual(download, again);
        }

        [Fact]
        public void QueueJobRunsACommandToSucceededAndDelaysOneNotReady()
        {
            var recordId = SavedRecord();
            int remove, orphan;
            CommandRegistrar.RegisterCommand(new RemoveRecordCommand(recordId), out remove);
            // No record has this id, so this command is expected to stay pending.
            CommandRegistrar.RegisterCommand(new RemoveRecordCommand(recordId + 100), out orphan);

            new CommandQueueServiceJob().PerformJob(application);

            Assert.Equal(new[] { "CommandRunning:" + remove, "CommandSucceeded:" + remove }, messages);
            Assert.Equal(CommandState.Succeeded, Stored(remove).State);
            // The record row still exists; the removal cleared its SyncActive flag.
            Assert.False(Repository.GetSingle<RecordEntity, int>(recordId).SyncActive);
            Assert.Equal(CommandState.Pending, Stored(orphan).State);
            Assert.True(Stored(orphan).DelayUntil > DateTime.UtcNow);
            // The only command still pending is delayed, so none is handed out.
            Assert.Null(CommandRegistrar.GetNextCommand());
        }

        [Fact]
        public void HandlerMarksItsCommandRunningThenFailedAndAFailedCommandIsNotReused()
        {
            int remove, again, third;
            var recordId = SavedRecord();
            CommandRegistrar.RegisterCommand(new RemoveRecordCommand(recordId), out remove);
            var handler = CommandRegistrar.GetNextCommand().GetCommandHandler(application);

            Assert.True(handler.IsReadyToExecute());
            Assert.Equal(CommandHandlerResult.Success, handler.Execute(CancellationToken.None));
            // Execute returns Success, but the stored state stays Running until the failure is
            // handled.
            Assert.Equal(CommandState.Running, Stored(remove).State);

            handler.HandleFailure();
            Assert.Equal(CommandState.Failed, Stored(remove).State);
            Assert.Equal(new[] { "CommandRunning:" + remove, "CommandFailed:" + remove }, messages);

            // Removals allow duplicates, so only a pending one is reused.
            Assert.Equal(RegisterCommandResult.Registered, CommandRegistrar.RegisterCommand(new RemoveRecordCommand(recordId), out again));
            Assert.NotEqual(remove, again);
            // The new pending row is reused, so the third registration returns the same id as the
            // second.
            Assert.Equal(RegisterCommandResult.Duplicate, CommandRegistrar.RegisterCommand(new RemoveRecordCommand(recordId), out third));
            Assert.Equal(again, third);
        }
    }
}
