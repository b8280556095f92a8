using System;
using System.Linq;
using System.Threading;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Service.Job
{
    /// <summary>
    /// A service job that pushes data from the local storage to the server when such data is available
    /// </summary>
    public class CommandQueueServiceJob : IStoppableServiceJob
    {
        /// <summary>
        /// Kept in a field so Stop, called from another thread, can cancel the running command.
        /// </summary>
        private CancellationTokenSource cancellation;

        #region Properties

        /// <summary>
        /// The maximum number of consequtive timeouts
        /// </summary>
        protected internal int MaxTimeoutRetries
        {
            get
            {
                return 5;
            }
        }

        #endregion

        #region Service Job

        /// <summary>
        /// Runs queued commands until the queue is empty or a handler returns an unexpected result.
        /// </summary>
        public void PerformJob(IApplication application)
        {
            if (application == null || !application.IsReady())
            {
                return;
            }

            IRegisteredCommand command = CommandRegistrar.GetNextCommand();
            bool performNextCommand = false;
            // Keep track of how many times we time out
            int timeoutCount = 0;

            // We need the cancellation point outside this method, but it should
            // reset for each iteration of commands
            cancellation = new CancellationTokenSource();

            // A command is retried in place when a timeout leaves it still ready, so one command
            // can loop up to MaxTimeoutRetries times.
            while (!performNextCommand && command != null && application != null && application.Context != null && !cancellation.IsCancellationRequested)
            {
                bool performNextRegisteredCommand = true;
                // A fresh handler is loaded on each pass, including retries of the same command.
                ICommandHandler handler = LoadCommandHandler(command, application);

                if (handler != null)
                {
                    if (handler.IsReadyToExecute())
                    {
                        CommandHandlerResult result = handler.Execute(cancellation.Token);

                        // Only consecutive timeouts are counted
                        if (result != CommandHandlerResult.TimedOut)
                        {
                            timeoutCount = 0;
                        }

                        switch (result)
                        {
                            case CommandHandlerResult.Success:
                                handler.HandleSuccess();
                                break;
                            case CommandHandlerResult.Failed:
                            case CommandHandlerResult.Error:
                                handler.HandleFailure();
                                break;
                            case CommandHandlerResult.TimedOut:
                                timeoutCount++;
                                // Example: with MaxTimeoutRetries 5, the fifth consecutive timeout
                                // fails the command; the count resets on any other result.
                                if (timeoutCount >= MaxTimeoutRetries)
                                {
                                    handler.HandleFailure();
                                }
                                else
                                {
                                    // If this command is not ready to execute on the server, move to a different command
                                    // before performing another attempt
                                    performNextRegisteredCommand = !handler.IsReadyToExecute();
                                }
                                break;
                            default:
                                // An unknown result stops the loop without fetching another
                                // command.
                                performNextCommand = true;
                                break;
                        }
                    }

                    // Disposed even when not ready to execute, since a new handler is loaded each
                    // pass.
                    handler.Dispose();
                }
                else
                {
                    // No handler means the command is skipped and the next one is fetched.
                    ApplicationUsage.RecordError(new InvalidOperationException("Handler not found"), "Could not find handler", command.CommandType);
                }

                // Allow the next command in the queue to execute immediately
                if (performNextRegisteredCommand && !performNextCommand)
                {
                    timeoutCount = 0;
                    command = CommandRegistrar.GetNextCommand();
                }
            }
        }

        #endregion

        #region IStoppableServiceJob Members

        /// <summary>
        /// Cancelling signals the handler currently executing through its token.
        /// </summary>
        public void Stop()
        {
            if (cancellation != null)
            {
                cancellation.Cancel();
            }
        }

        #endregion

        /// <summary>
        /// Load the handler for the given command. This cannot exist in the CommandExtensions static class
        /// because it needs components that are unknown to the General Module. 
        /// </summary>
        /// <param name="command">The command to get the handler for</param>
        /// <param name="application">The application to pass to the handler</param>
        /// <returns>The CommandHandler if one is found, null otherwise</returns>
        protected virtual ICommandHandler LoadCommandHandler(IRegisteredCommand command, IApplication application)
        {
            return CommandUtilities.GetCommandHandler(command, application);
        }
    }
}
