/*
 * Takes a checklist back off the user's list when its download fails. The receiver listens for
 * CommandFailed broadcasts at high priority and reads the failed command's id from the message
 * content extra. It loads that command, and if it is a checklist download command, it loads the
 * checklist whose id is stored in the command's parameters. It removes that checklist if it is one
 * of the user's.
 */
using Android.App;
using Android.Content;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Messaging.BroadcastReceivers
{
    // intent filter for stoping download checklist icon.
    [ BroadcastReceiver( Exported = false ) ]
    [ IntentFilter( new[] { "CommandFailed" }, Priority = 1000 ) ]
    public class ChecklistDownloadFailedBoardcastReceiver : BroadcastReceiver
    {
        #region Protected
        protected virtual VelocityApplication VelocityApplication { get { return VelocityApplication.Current; } }
        #endregion

        #region BroadcastReceiver overrides
        public override void OnReceive( Context context, Intent intent )
        {
            // The extra must hold exactly one command id as text. Empty text, or anything that
            // does not parse as one integer (such as "12;13"), is ignored.
            string commandIdBundle = intent.GetStringExtra( MessageSender.MESSAGECONTENT_KEY );
            if ( !string.IsNullOrEmpty( commandIdBundle )
                && int.TryParse( commandIdBundle, out int commandId )
            )
            {
                // The command's Parameters string is expected to hold the checklist entity id as
                // plain digits. Any other value makes TryParse fail, and nothing happens.
                var command = Repository.GetSingle<CommandEntity, int>( commandId );
                // ignore commands that are not download checklist command.
                if ( command != null
                    && command.CommandType == nameof( Core.CommandQueue.Command.ChecklistEntityDownloadCommand )
                    && !string.IsNullOrEmpty( command.Parameters )
                    && int.TryParse( command.Parameters, out int checklistEntityId )
                )
                {
                    var checklistEntity = Repository.GetSingle<ChecklistEntity, int>( checklistEntityId );
                    // A missing entity is ignored: IsMyChecklist returns false for null.
                    if ( checklistEntity.IsMyChecklist( VelocityApplication ) )
                    {
                        checklistEntity.RemoveFromMyChecklists( VelocityApplication );
                    }
                }
            }
        }
        #endregion
    }
}
