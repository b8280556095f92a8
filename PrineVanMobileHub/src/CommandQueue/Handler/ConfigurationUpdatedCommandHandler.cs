/*
 * Asks the server whether the app configuration has changed since its ApplicableOn time, normally
 * no more than once every two hours unless forced. The command parameters have the form
 * "force,nextCheckTime" and are parsed in two places. ShouldCheckForUpdate gates readiness and
 * records NextAllowableCheckTime for DelayWhenNotReady. ExecuteCommand skips the request when a
 * check was already recorded after this command's time. A 200 reply stamps the last and next check
 * times in the context settings. If the body parses as true, it also invalidates the configuration
 * and sends a ConfigurationUpdateFound message.
 */
using System;

using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.DependencyInjection;
using PrineVan.Mobile.Core.Messaging;
using PrineVan.Mobile.Core.Messaging.Messages;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

using PrineVan.Mobile.Core.CommandQueue.Handler;

using System.Net;
using System.Threading;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class ConfigurationUpdatedCommandHandler
        :
        BaseNetworkingCommandHandler<ConfigurationUpdatedRequest>
    {
        /// <summary>
        /// Counted in hours, because it fills the hours field of the TimeSpan in TryHandleResponse.
        /// </summary>
        const int DEFAULT_CONFIGURATION_UPDATE_INTERVAL = 2;

        protected override string TargetEndpoint
        {
            get
            {
                return "configurationupdated";
            }
        }

        /// <summary>
        /// Lets the queue wait exactly until the next allowed check. If NextAllowableCheckTime is
        /// 30 minutes ahead, the delay is 30 minutes. Once that time has passed, or if it was never
        /// set, the base delay applies.
        /// </summary>
        public override TimeSpan DelayWhenNotReady
        {
            get
            {
                if (NextAllowableCheckTime != null && NextAllowableCheckTime.HasValue)
                {
                    if (NextAllowableCheckTime.Value > DateTime.UtcNow)
                    {
                        return (NextAllowableCheckTime.Value.Subtract(DateTime.UtcNow));
                    }
                }

                return base.DelayWhenNotReady;
            }
        }

        /// <summary>
        /// Set only by ShouldCheckForUpdate and never cleared, so it holds the time seen at the
        /// last readiness check that reached it.
        /// </summary>
        protected DateTime? NextAllowableCheckTime { get; private set; }

        [InjectConstructor]
        public ConfigurationUpdatedCommandHandler(CommandEntity command,
            IApplication application)
            :
            base(command, application)
        {
        }

        protected override bool IsReadyToExecute()
        {            
            // The && short-circuits, so ShouldCheckForUpdate, and with it NextAllowableCheckTime,
            // is evaluated only when the base reports ready.
            return base.IsReadyToExecute() && ShouldCheckForUpdate();
        }

        protected override ConfigurationUpdatedRequest GetRequestData()
        {
            return new ConfigurationUpdatedRequest()
            {
                ModifiedSince = Application.Configuration.ApplicableOn
            };
        }

        protected override bool TryHandleResponse(INetworkResponse response, out CommandHandlerResult? result)
        {
            if (response.StatusCode == HttpStatusCode.OK
                && !string.IsNullOrEmpty(response.ResponseContent)
                && Application != null
                && Application.Context != null
                && Application.Configuration != null)
            {
                // Both stamps use UTC, and the next check is set two hours after now.
                Application.Context.Settings.SetDateValue("ConfigurationVersionLastChecked", DateTime.UtcNow);
                TimeSpan delayBetweenCheck = new TimeSpan(DEFAULT_CONFIGURATION_UPDATE_INTERVAL, 0, 0);
                Application.Context.Settings.SetDateValue("ConfigurationVersionNextCheck", DateTime.UtcNow.Add(delayBetweenCheck));

                bool configuredUpdated;
                // A body that is not a boolean, or is false, still ends in Success below. Only a
                // parsed true triggers invalidation and the message.
                if (bool.TryParse(response.ResponseContent, out configuredUpdated) && configuredUpdated)
                {
                    Application.Configuration.Invalidate();

                    ApplicationMessageSender.SendMessage(new ConfigurationUpdateFoundMessage());
                }

                result = CommandHandlerResult.Success;
                return true;
            }

            // Any other status, an empty body, or a missing application, context or configuration
            // is left to the base handling.
            return base.TryHandleResponse(response, out result);
        }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken token)
        {
            bool force;
            DateTime? nextCheckTime;
            ParseParameters(out force, out nextCheckTime);

            DateTime lastCheckTime;
            // Returns Success without contacting the server when the command is not forced and the
            // stored last-check time is later than this command's own next-check time. A forced
            // command, a missing time, or no stored last check always goes on to the request.
            if (!force
                && nextCheckTime != null
                && nextCheckTime.HasValue
                && Application.Context.Settings.TryGetDateValue("ConfigurationVersionLastChecked", out lastCheckTime)
                && nextCheckTime.Value < lastCheckTime)
            {
                return CommandHandlerResult.Success;
            }

            return base.ExecuteCommand(token);
        }

        /// <summary>
        /// True when forced or when no next-check time was given. Otherwise true only once UtcNow
        /// has reached that time.
        /// </summary>
        protected virtual bool ShouldCheckForUpdate()
        {
            bool force;
            DateTime? nextCheckTime;
            ParseParameters(out force, out nextCheckTime);
            if (force)
            {
                return true;
            }

            if (nextCheckTime != null && nextCheckTime.HasValue)
            {
                this.NextAllowableCheckTime = nextCheckTime;
                return ((System.DateTime.UtcNow >= (this.NextAllowableCheckTime ?? DateTime.MinValue)));
            }
            else
            {
                return true;
            }
        }

        private void ParseParameters(out bool force, out DateTime? nextCheck)
        {
            // The defaults mean unforced with no time. An empty string, "1" alone, or "0,x,y" all
            // give false and null, because the split must yield exactly two parts.
            nextCheck = null;
            force = false;
            if (!string.IsNullOrEmpty(Command.Parameters))
            {
                string[] p = Command.Parameters.Split(',');
                if (p != null && p.Length == 2)
                {
                    // Only the exact text "1" forces a check; "true" or " 1" do not.
                    force = p[0] == "1" ? true : false;

                    DateTime nextCheckTime;
                    // An empty or unparseable second part leaves nextCheck null, so
                    // ShouldCheckForUpdate allows the check at once. For example, "1," gives force
                    // true and nextCheck null.
                    if (!string.IsNullOrEmpty(p[1])
                        && DateTime.TryParse(p[1], out nextCheckTime))
                    {
                        nextCheck = nextCheckTime;
                    }
                }
            }
        }

        /// <summary>
        /// Has a fixed name and null content, so the name is the only thing that identifies it.
        /// </summary>
        private class ConfigurationUpdateFoundMessage : IMessage
        {
            public string Name
            {
                get
                {
                    return "ConfigurationUpdateFound";
                }
            }

            public string MessageContent
            {
                get
                {
                    return null;
                }
            }
        }
    }
}
