/*
 * Runs a queued command as a network call whose request and response are saved as entities keyed
 * by the command id, so a later run of the same command waits for a response instead of sending
 * again. ExecuteCommand looks for an unprocessed request record. If there is none, it builds the
 * request data and calls PerformNetworkRequest, which saves a request record, sends it through the
 * configured INetworkCommandRequestHandler and saves any response. It then polls the repository
 * for an unprocessed response at a fixed interval until one appears, the token cancels, or the
 * check count runs out. HandleResponse maps the response to a CommandHandlerResult. The
 * two-parameter subclass adds JSON deserialization and parsing of the body for chosen status
 * codes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;
using PrineVan.Mobile.Hub.Api.Data.Parser;
using PrineVan.Mobile.Hub.CommandQueue.Command.Networking;
using PrineVan.Mobile.Hub.Orm.Entities.Networking;

namespace PrineVan.Mobile.Hub.CommandQueue.Handler
{
	/// <summary>
	/// Shared handler that each networking command handler picks up in its constructor; setting it
	/// to null falls back to NetworkCommandRequestHandler.Instance.
	/// </summary>
	public static class ApplicationNetworkCommandRequestHandler
	{
		private static INetworkCommandRequestHandler defaultHandler;

		public static INetworkCommandRequestHandler DefaultHandler
		{
			get { return defaultHandler ?? NetworkCommandRequestHandler.Instance; }
			set { defaultHandler = value; }
		}
	}

    public abstract class BaseNetworkingCommandHandler<TRequestData> : BaseCommandHandler
        where TRequestData : IApiData
    {
        /// <summary>
        /// Cache for GetRequestData, filled on the first read of RequestData.
        /// </summary>
        private TRequestData requestData;

        /// <summary>
        /// Set only when the token cancels during a wait; it ends the polling loop and makes the
        /// result Cancelled.
        /// </summary>
        private bool CancelResponseReceivedChecks;

        protected abstract string TargetEndpoint { get; }

        protected abstract TRequestData GetRequestData();

        protected TRequestData RequestData
        {
            get
            {
                // A null from GetRequestData is not cached, so each later read calls
                // GetRequestData again.
                if (this.requestData == null)
                {
                    this.requestData = GetRequestData();
                }
                return this.requestData;
            }
        }

        /// <summary>
        /// When true, a null RequestData no longer fails the command before sending.
        /// </summary>
        protected virtual bool AllowNullRequestData
        {
            get
            {
                return false;
            }
        }

		/// <summary>
		/// Consulted only for 204 No Content responses that TryHandleResponse did not settle.
		/// </summary>
		protected virtual bool TreatNoContentResponseStatusCodeAsSuccess
		{
			get
			{
				return false;
			}
		}
        
        protected INetworkCommandRequestHandler NetworkCommandRequestHandler { get; private set; }

        protected virtual int MillisecondDelayBetweenResponseChecks
        {
            get
            {
                return 500;
            }
        }

        /// <summary>
        /// Timeout seconds divided into polls, truncated by integer division: the default 300 s at
        /// 500 ms gives 300*1000/500 = 600 checks. A result of zero or less makes ExecuteCommand
        /// poll with no limit.
        /// </summary>
        protected virtual int MaxNumberOfResponseChecks
        {
            get
            {
                int timeoutSeconds = 300;
                if (PlatformConstants.Instance != null)
                {
                    timeoutSeconds = PlatformConstants.Instance.BackgroundNetworkTimeout;
                }
                return timeoutSeconds * 1000 / MillisecondDelayBetweenResponseChecks;
            }
        }

        public BaseNetworkingCommandHandler(CommandEntity command, IApplication application) : base(command, application)
        {
            this.CancelResponseReceivedChecks = false;

            // Read once per instance, so a later change to DefaultHandler does not affect this
            // handler.
            this.NetworkCommandRequestHandler = ApplicationNetworkCommandRequestHandler.DefaultHandler;
        }

        protected override bool IsReadyToExecute()
        {
            return Application.IsConnected();
        }

        protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
        {
            // Kept only if the loop ends without a response, a cancellation or a timeout.
            var result = CommandHandlerResult.Failed;

            INetworkRequest request;
            // An unprocessed request from an earlier run means the send already happened, so this
            // run skips sending and only waits.
            if (!HasNetworkRequestBeenMade(out request))
            {
                // Reading RequestData here is what triggers GetRequestData.
                if (!AllowNullRequestData && RequestData == null)
                {
                    ApplicationUsage.RecordError(new System.InvalidOperationException("Request Data cannot be null"), "Request Data could not be created", CommandLogContext);
                    return CommandHandlerResult.Failed; ;
                }

                try
                {
                    // Make sure we have access to the internet and that its worth the effort to try asking for the request now
					if (Application.Context != null && Application.Context.Validate())
					{
						// If Context is null or Validate fails, request stays null, but polling
						// still runs because responses are matched by command id alone.
						request = PerformNetworkRequest();
					}
                }
                catch (System.TimeoutException ex)
                {
                    ApplicationUsage.RecordError(ex, "Timed out performing network request");
                    // PerformNetworkRequest turns a WebException into this TimeoutException after
                    // marking the request processed.
                    return CommandHandlerResult.TimedOut;
                }
            }

            // Wait for a response from the server
            INetworkResponse response = null;
            int testCount = 0;
            bool responseReceived = false;
            // MaxNumberOfResponseChecks is re-read on every pass; a value of zero or less removes
            // the limit on checks.
            while (!CancelResponseReceivedChecks && !responseReceived && (MaxNumberOfResponseChecks <= 0 || testCount < MaxNumberOfResponseChecks))
            {
                if (HasNetworkResponseBeenReceived(request, out response))
                {
                    if (request != null)
                    {
                        // A processed request is no longer found by HasNetworkRequestBeenMade, so
                        // the command will not resume waiting on it.
                        request.MarkProcessed();
                    }
                    
                    result =  HandleResponse(response);
                    responseReceived = true;
                }
                else
                {
                    // When the handler does not wait, a missing response right after sending ends
                    // the command as Failed instead of polling.
                    if (!this.NetworkCommandRequestHandler.WaitForResponse)
                    {
                        if (request != null)
                        {
                            request.MarkProcessed();
                        }
                        return CommandHandlerResult.Failed;
                    }
                    else
                    {
                        testCount++;

                        try
                        {
                            // Wait a certain amount of time before looping to check for a network response
                            ApplicationUsage.Debug("BaseNetworkCommandHandler", "Waiting for response");
                            // Wait(cancellation) throws OperationCanceledException as soon as the
                            // token cancels, so a cancel does not sit out the full delay.
                            Task.Delay(MillisecondDelayBetweenResponseChecks).Wait(cancellation);
                            ApplicationUsage.Debug("BaseNetworkCommandHandler", "Waited for response, continue on looping");
                        }

                        catch (System.OperationCanceledException) // This exception is thrown when we are trying to cancel the command, but are currently in the middle of checking for a response
                        {
                            ApplicationUsage.Debug("BaseNetworkCommandHandler", "Task Cancelled");
                            CancelResponseReceivedChecks = true;
                        }
                    }
                }
            }

            // Cancellation is checked first, so it takes precedence over a timeout.
            if (CancelResponseReceivedChecks)
            {
                result = CommandHandlerResult.Cancelled;
            }

            // Timed out waiting for response
            else if (MaxNumberOfResponseChecks > 0 && testCount == MaxNumberOfResponseChecks)
            {
                // Do not send back attempts to call this URL on the server. Mark as processed and continue on.
                if (request != null)
                {
                    request.MarkProcessed();
                }

                // Ask the network request handler to cancel the ongoing request if possible
                this.NetworkCommandRequestHandler.CancelOngoingRequest(request);

                result = CommandHandlerResult.TimedOut;
            }
            return result;
        }

        #region Network Requests

        /// <summary>
        /// Returns the first unprocessed request entity for this command id, in whatever order the
        /// repository yields them.
        /// </summary>
        protected bool HasNetworkRequestBeenMade(out INetworkRequest request)
        {
            // Look up an unprocessed request already made for this command
            var netReqCollection =
                Repository.GetCollection<NetworkRequestEntity>(new IEntityPredicateExpression[]
					{
						new EntityPredicateExpression<NetworkRequestEntity>(r => r.InitiatingCommandId == this.Command.CommandId),
						new EntityPredicateExpression<NetworkRequestEntity>(r => !r.Processed)
					});

            if (netReqCollection != null && netReqCollection.Any())
            {
                request = netReqCollection.FirstOrDefault();
                return true;
            }
            else
            {
                request = null;
                return false;
            }
        }

        protected virtual INetworkRequest PerformNetworkRequest()
        {
            // Persist the request record before calling the webservice
            var request = new NetworkRequestEntity();
            request.InitiatingCommandId = this.Command.CommandId;
            request.RequestDate = System.DateTime.UtcNow;
            request.Endpoint = TargetEndpoint;
            request.Processed = false;
            request.Save();

            try
            {
                string responseContent;

                // Send out network request
                var statusCode = this.NetworkCommandRequestHandler.ExecuteNetworkRequest(request, this.RequestData, out responseContent);

                // If no network error, record the network response
                if (statusCode != null)
                {
                    CreateNetworkResponseRecord(statusCode, responseContent);
                }
            }
            catch (System.Net.WebException ex)
            {
                // Marked processed before rethrowing, so the failed request is not treated as
                // pending on the next run.
                request.MarkProcessed();
                throw new System.TimeoutException("Timed out executing network request.", ex);
            }
                    
            return request;
        }

        /// <summary>
        /// Saves an unprocessed response for this command with a null status stored as -1;
        /// HasNetworkResponseBeenReceived then finds it.
        /// </summary>
        protected INetworkResponse CreateNetworkResponseRecord(HttpStatusCode? statusCode, string responseContent)
        {
            var response = new NetworkResponseEntity
            {
                InitiatingCommandId = this.Command.CommandId,
                StatusCode = statusCode.HasValue ? (int)statusCode.Value : -1,
                ResponseContent = responseContent,
                ResponseDate = System.DateTime.UtcNow,
                Processed = false
            };

            response.Save();
            return response;
        }

        #endregion

        #region Network Response

        /// <summary>
        /// The request argument is not used; responses are matched only by command id and the
        /// Processed flag.
        /// </summary>
        protected bool HasNetworkResponseBeenReceived(INetworkRequest request, out INetworkResponse response)
        {
            // Check for a corresponding response 
            var responses = Repository.GetCollection<NetworkResponseEntity>(new IEntityPredicateExpression[]
				{
					new EntityPredicateExpression<NetworkResponseEntity>(r => r.InitiatingCommandId == this.Command.CommandId),
					new EntityPredicateExpression<NetworkResponseEntity>(r => !r.Processed)
				});
            if (responses != null && responses.Any())
            {
                response = responses.FirstOrDefault();
                return true;
            }

            response = null;
            return false;
        }

        /// <summary>
        /// TryHandleResponse gets the first say; otherwise status codes are mapped. 204 follows
        /// TreatNoContentResponseStatusCodeAsSuccess. 408 and 504 give TimedOut. 500, 400 and 404
        /// give WaitingForResponse. Any other code, or none, gives Failed, so a 200 in this base
        /// class is Failed.
        /// </summary>
        protected CommandHandlerResult HandleResponse(INetworkResponse response)
        {
            if (response == null)
            {
                return CommandHandlerResult.WaitingForResponse;
            }

            CommandHandlerResult? result;

            // A true return with a null result falls through to the status code mapping.
            if (TryHandleResponse(response, out result) && result.HasValue)
            {
                response.MarkProcessed();
                return result.Value;
            }

            // Handle different status codes
            response.MarkProcessed();
			if (response.StatusCode.HasValue)
			{
				switch (response.StatusCode.Value)
				{
					case HttpStatusCode.NoContent:
						return TreatNoContentResponseStatusCodeAsSuccess ? CommandHandlerResult.Success : CommandHandlerResult.Failed;
					case HttpStatusCode.RequestTimeout:
					case HttpStatusCode.GatewayTimeout:
						return CommandHandlerResult.TimedOut;
					case HttpStatusCode.InternalServerError:
					case HttpStatusCode.BadRequest:
					case HttpStatusCode.NotFound:
						return CommandHandlerResult.WaitingForResponse;
				}
			}
			return CommandHandlerResult.Failed;
        }

        /// <summary>
        /// Default hook settles nothing, so HandleResponse uses only status codes.
        /// </summary>
        protected virtual bool TryHandleResponse(INetworkResponse response, out CommandHandlerResult? result)
        {
            result = null;
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Adds typed deserialization and parsing of the response body to the base polling flow.
    /// </summary>
    public abstract class BaseNetworkingCommandHandler<TRequestData, TResponseData> : BaseNetworkingCommandHandler<TRequestData>
        where TRequestData : IApiData
    {
        protected abstract IResponseParser<TResponseData> ResponseParser { get; }

        /// <summary>
        /// Only these codes reach the parser; any other goes to the base status mapping.
        /// </summary>
        protected virtual IEnumerable<HttpStatusCode> ParseableStatusCodes
        {
            get {
                return new[] { HttpStatusCode.OK };
            }
        }



        public BaseNetworkingCommandHandler(CommandEntity command, IApplication application) : base(command, application)
        {
        }

        #region Network Response

        protected override bool TryHandleResponse(INetworkResponse response, out CommandHandlerResult? result)
        {
			// With no parser or an unlisted status, this defers to the base hook, which returns
			// false.
			if (ResponseParser != null && response.StatusCode.HasValue && ParseableStatusCodes.Contains(response.StatusCode.Value))
            {
	            // Response has come back
	            TResponseData data;
	            try
	            {
	                // Null content raises ArgumentNullException and bad JSON raises JsonException;
	                // both are caught and leave data at its default, which leads to Failed.
	                data = JsonConvert.DeserializeObject<TResponseData>(response.ResponseContent);
	            }
	            catch (System.Exception e) when (e is JsonException || e is System.ArgumentNullException)
	            {
	                data = default(TResponseData);
	            }
	            
				// Both branches return true, so for a parseable status the result is only Success
				// or Failed and the status mapping never runs.
				if (data != null && ResponseParser.TryParseResponse(data))
				{
					OnParsingResponseSucceeded();
					result = CommandHandlerResult.Success;
					return true;
				}
				else
				{
					OnParsingResponseFailed();
					result = CommandHandlerResult.Failed;
					return true;
				}
            }
            return base.TryHandleResponse(response, out result);
        }

        #endregion

        protected virtual void OnParsingResponseFailed()
        {
        }

        protected virtual void OnParsingResponseSucceeded()
        {
        }
    }
}
