/*
 * Fetches entity responsibilities from the "entityresponsibilities" endpoint with an empty request
 * and passes the reply to EntityResponsibilityParser. It overrides the base flag so that a No
 * Content reply counts as success.
 */
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.DependencyInjection;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Api.Data.Parser;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;

using PrineVan.Mobile.Core.CommandQueue.Handler;
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
    public class PullResponsibilitiesCommandHandler
        :
        BaseNetworkingCommandHandler<EntityResponsibilitiesRequest, IEnumerable<EntityResponsibility>>
    {
		protected override string TargetEndpoint
		{
			get
			{
				return "entityresponsibilities";
			}
		}

        protected override bool TreatNoContentResponseStatusCodeAsSuccess
        {
            get
            {
                // Returning true here makes an empty 204 reply count as success.
                return true;
            }
        }

        protected override IResponseParser<IEnumerable<EntityResponsibility>> ResponseParser
        {
            get
            {
                // The parser is given the application, and a new parser is made on each read.
                return new EntityResponsibilityParser(Application);
            }
        }

        [InjectConstructor]
        public PullResponsibilitiesCommandHandler(CommandEntity command,
            IApplication application)
            :
            base(command, application)
        {
        }

        protected override EntityResponsibilitiesRequest GetRequestData()
        {
            // The request has no fields set, so every call sends the same request.
            return new EntityResponsibilitiesRequest ();
        }
    }
}
