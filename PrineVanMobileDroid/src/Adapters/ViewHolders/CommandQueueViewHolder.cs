/*
 * Shows one queued command in a row: its type, its parameters and its state. A waiting command
 * that has a delay also gets its local-time delay deadline in the highlighted text.
 */
using Android.Views;
using PrineVan.Mobile.Core;
using static PrineVan.Mobile.Core.Application;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;

namespace PrineVan.Mobile.Droid.Adapters.ViewHolders
{
    public class CommandQueueViewHolder : BaseVelocityRowViewHolder<IRegisteredCommand>
    {
        public CommandQueueViewHolder(View itemView) : base(itemView)
        {
        }

        /// <summary>
        /// Dereferences Item directly, so it must be bound to a non-null command before this runs.
        /// </summary>
        protected override void OnUpdateViewHolder()
        {
            PrimaryTextTextView.Text = Item.CommandType;
            AdditionalTextTextView.Text = Item.Parameters;

            // Only a Waiting command with a DelayUntil value gets the longer text. For example, a
            // waiting command delayed until a UTC instant shows "<state name> - Delayed until
            // <that instant formatted in local time>". Any other state, or no delay, shows only
            // the state name.
            if (Item.State == CommandState.Waiting && Item.DelayUntil != null)
            {
                HighlightedTextTextView.Text = $"{CommandUtilities.GetName(Item.State)} - Delayed until {VelocityApplication.FormatDateTime(Item.DelayUntil.Value.ToLocalTime())}";
            }
            else
            {
                HighlightedTextTextView.Text = CommandUtilities.GetName(Item.State);
            }
        }
    }
}
