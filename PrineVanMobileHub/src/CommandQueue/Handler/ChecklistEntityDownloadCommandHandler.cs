/*
 * Downloads the data for one checklist. The command's Parameters carries a checklist id, which the
 * constructor looks up once. GetRequestData builds the request from that checklist's module, its
 * id and the current language code, and a parser bound to the same checklist handles the response.
 * ExecuteCommand returns Success without any network call when questions under the checklist's
 * root question already exist locally.
 */
using System;
using System.Threading;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.I18n;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Api.Data.Parser;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
	public class ChecklistEntityDownloadCommandHandler: BaseNetworkingCommandHandler<ChecklistEntityRequest, ChecklistEntityResponse>
	{
		protected override string TargetEndpoint
		{
			get
			{
				return "checklist";
			}
		}

		protected ChecklistEntity Checklist { get; private set; }

		protected override IResponseParser<ChecklistEntityResponse> ResponseParser
		{
			get
			{
				// Each read of ResponseParser builds a new parser around the current Checklist.
				return new ChecklistEntityResponseParser(Checklist);
			}
		}
		public ChecklistEntityDownloadCommandHandler(CommandEntity command, IApplication application) : base(command, application)
		{
			int checklistId;
			// Missing or non-numeric Parameters leave Checklist null. GetRequestData then returns
			// null, and the base ExecuteCommand records an error and returns Failed.
			if (!string.IsNullOrEmpty(command.Parameters) && System.Int32.TryParse(command.Parameters, out checklistId))
			{
				Checklist = Repository.GetSingle<ChecklistEntity, int>(checklistId);
			}
		}

		protected override ChecklistEntityRequest GetRequestData()
		{
			if (Checklist != null)
			{
				return new ChecklistEntityRequest()
				{
					ChecklistModule = Checklist.Module,
					ChecklistId = Checklist.ChecklistId,
					LanguageCode = ApplicationStringProvider.GetCurrentLanguageCode()
				};
			}
			return null;
		}

		protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
		{
            // Skips the download when questions for this root already exist locally. When
            // Checklist is null, the base null-data check handles the command.
            if(Checklist != null && Repository.GetCount<QuestionEntity>(new EntityPredicateExpression<QuestionEntity>(q => q.RootQuestionId == Checklist.RootQuestionId)) > 0)
			{
				//already enough data has been downloaded to perform inspection
				return CommandHandlerResult.Success;
			}
			return base.ExecuteCommand(cancellation);
		}
	}
}
