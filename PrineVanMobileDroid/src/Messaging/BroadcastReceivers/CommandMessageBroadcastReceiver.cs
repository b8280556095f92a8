/*
 * Turns command state broadcasts into .NET events for code that follows a command. Each intent
 * carries a command id in its message content extra. The receiver drops the intent if the id does
 * not match the optional target id. It then loads the command entity and drops it if its type is
 * not among the optional target types. Otherwise it raises the running, succeeded or failed event,
 * chosen by the intent action. The class has no intent filter attribute, so which actions it
 * receives depends on the filter it is registered with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;

namespace PrineVan.Mobile.Droid.Messaging.BroadcastReceivers
{
    [ BroadcastReceiver( Enabled = true, Exported = false ) ]
    public class CommandMessageBroadcastReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Hands the loaded command entity to event subscribers.
        /// </summary>
        public class CommandEventArgs : EventArgs
        {
            public CommandEntity Command { get; private set; }

            public CommandEventArgs( CommandEntity command )
            {
                Command = command;
            }
        }

        public const string COMMAND_RUNNING_KEY = "CommandRunning";
        public const string COMMAND_SUCCEEDED_KEY = "CommandSucceeded";
        public const string COMMAND_FAILED_KEY = "CommandFailed";

        /// <summary>
        /// Backing delegates for the explicit event accessors. OnReceive invokes them directly and
        /// skips any that have no subscribers.
        /// </summary>
        private EventHandler<CommandEventArgs> commandRunning;
        private EventHandler<CommandEventArgs> commandSucceeded;
        private EventHandler<CommandEventArgs> commandFailed;

        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }
        /// <summary>
        /// When null, any command id is accepted.
        /// </summary>
        protected int? TargetCommandId { get; private set; }
        /// <summary>
        /// When null or empty, any command type is accepted. Otherwise the command's type must
        /// exactly match one of the entries.
        /// </summary>
        protected IEnumerable<string> TargetCommandTypes { get; private set; }

        #region Event
        public event EventHandler<CommandEventArgs> CommandRunning
        {
            add { commandRunning += value; }
            remove { commandRunning -= value; }
        }

        public event EventHandler<CommandEventArgs> CommandSucceeded
        {
            add { commandSucceeded += value; }
            remove { commandSucceeded -= value; }
        }

        public event EventHandler<CommandEventArgs> CommandFailed
        {
            add { commandFailed += value; }
            remove { commandFailed -= value; }
        }
        #endregion

        public CommandMessageBroadcastReceiver( int commandId )
        {
            TargetCommandId = commandId;
        }

        /// <summary>
        /// Accepts a single type and behaves like the params overload called with one element.
        /// </summary>
        public CommandMessageBroadcastReceiver( string commandType )
        {
            TargetCommandTypes = new[] { commandType };
        }

        public CommandMessageBroadcastReceiver( params string[] commandTypes )
        {
            TargetCommandTypes = commandTypes;
        }

        /// <summary>
        /// Has no filters, so every command found for a parsable id raises its event.
        /// </summary>
        public CommandMessageBroadcastReceiver()
        {
        }

        public override void OnReceive( Context context, Intent intent )
        {
            // Text that is empty or not a single integer is dropped before any lookup.
            string commandIdBundle = intent.GetStringExtra( MessageSender.MESSAGECONTENT_KEY );
            if ( !string.IsNullOrEmpty( commandIdBundle )
                && int.TryParse( commandIdBundle, out int commandId )
            )
            {
                // The id filter runs before the repository read, so a broadcast for another
                // command costs no lookup.
                if ( TargetCommandId.HasValue
                    && TargetCommandId.Value != commandId
                )
                {
                    return;
                }

                CommandEntity command = Repository.GetSingle<CommandEntity, int>( commandId );
                // A command id with no stored entity raises nothing.
                if ( command != null )
                {
                    if ( TargetCommandTypes != null
                        && TargetCommandTypes.Any()
                        && !TargetCommandTypes.Contains( command.CommandType )
                    )
                    {
                        return;
                    }

                    // The case strings match the three public constants. Any other action raises
                    // nothing.
                    switch ( intent.Action )
                    {
                        case "CommandRunning":
                            commandRunning?.Invoke( this, new CommandEventArgs( command ) );
                            break;
                        case "CommandSucceeded":
                            commandSucceeded?.Invoke( this, new CommandEventArgs( command ) );
                            break;
                        case "CommandFailed":
                            commandFailed?.Invoke( this, new CommandEventArgs( command ) );
                            break;
                    }
                }
            }
        }
    }
}
