using System;
using System.Net;
using System.Threading.Tasks;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Context.SyncInformation;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api;
using PrineVan.Mobile.Hub.Api.Data;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Context
{
    /// <summary>
    /// Helper implementation of an SsoAuthApplicationContext.  This should be used as a base when mobile client
    /// applications implement the hub context.
    /// </summary>
	public abstract class SsoAuthApplicationContextImplementationBase : SsoAuthApplicationContext.Implementation
	{
        /// <summary>
        /// Gets a value indicating if the client application is connected.
        /// </summary>
        /// <value><c>true</c> if it is connected; otherwise, <c>false</c>.</value>
		public abstract bool IsConnected { get; }

        /// <summary>
        /// Gets the setting provider for a particular context.
        /// </summary>
        /// <returns>The setting provider.</returns>
        /// <param name="context">The application context for which we should get the corresponding setting provider.</param>
        public abstract ISettingProvider GetSettings(SsoAuthApplicationContext context);

        /// <summary>
        /// Gets the property provider for a particular context.
        /// </summary>
        /// <returns>The property provider.</returns>
        /// <param name="context">The application context for which we should get the corresponding property provider.</param>
        public abstract IPropertyProvider GetProperties(SsoAuthApplicationContext context);

        /// <summary>
        /// Gets the sync information provider for a particular context.
        /// </summary>
        /// <returns>The sync information provider.</returns>
        /// <param name="context">The application context for which we should get the corresponding sync information provider.</param>
        public abstract ISyncInformationProvider GetSyncInformationProvider(SsoAuthApplicationContext context);

        /// <summary>
        /// Requests the remote token.
        /// </summary>
        /// <returns><c>true</c>, if remote token was requested successfully, <c>false</c> otherwise.</returns>
        /// <param name="context">The context associated with the request for remote token.</param>
        /// <param name="identityKey">The SSO identity key, or <see langword="null"/> is we were unable to provide one.</param>
        /// <param name="authToken">The auth token received from the SSO.</param>
        /// <param name="token">Token.</param>
        /// <param name="expires">Expires.</param>
        /// <param name="username">Username.</param>
        /// <param name="primaryLocation">Primary location.</param>
        /// <param name="id">Identifier.</param>
        public bool RequestRemoteToken(SsoAuthApplicationContext context, string identityKey, string authToken, out string token, out DateTime? expires, out string username, out int? primaryLocation, out Guid? id)
        {
            // All outputs are cleared first so that every failure path returns nulls.
            token = null;
            expires = null;
            username = null;
            primaryLocation = null;
            id = null;

            var request = new SsoAuthRequest
            {
                PartnerId = context.PartnerId,
                IdentityKey = identityKey,
                AuthToken = authToken
            };

            var usageInfo = String.Format("PartnerId={0}, IdentityKey={1}", request.PartnerId, identityKey);

            bool requestSucceeeded = false;
            try
            {
                // The call runs on the thread pool and this method blocks on Result, which keeps
                // it synchronous. A failure inside surfaces as an AggregateException and is caught
                // below.
                var apiResult = Task.Run<ApiClient.ApiResult<string>>(
                    () => HubApiWrapper.Client.PostJsonAsyncUnauthenticated<SsoAuthRequest>("ssoauth", request)).Result;

                if (HubApiWrapper.IsSuccessStatusCode(apiResult.StatusCode))
                {
                    var remoteToken = JsonConvert.DeserializeObject<AuthToken>(apiResult.Result);
                    if (remoteToken != null && !String.IsNullOrEmpty(remoteToken.Token))
                    {
                        // A token without a user identifier is treated as a failed request.
                        if (remoteToken.UserIdentifier.HasValue)
                        {
                            token = remoteToken.Token;
                            expires = remoteToken.Expires;
                            id = remoteToken.UserIdentifier;
                            username = remoteToken.Username;
                            // A missing primary location becomes 0, so on success this is never
                            // null.
                            primaryLocation = remoteToken.PrimaryLocation.GetValueOrDefault();
                            // A successful sign-in counts as a remote verification, so
                            // VerifyRemoteToken skips the network for the next 90 seconds.
                            this.tokenLastVerifiedRemotely = DateTime.Now;

                            requestSucceeeded = true;
                        }
                    }
                }
                else
                {
                    ApplicationUsage.Debug("Authentication Failed", usageInfo);
                }
            }
            catch (Exception ex)
            {
                requestSucceeeded = false;
                ApplicationUsage.RecordError(ex, "Could not authenticate", usageInfo);
            }

            return requestSucceeeded;
        }

        /// <summary>
        /// How often to check over the network for valid token
        /// </summary>
        private static readonly TimeSpan RemoteValidationInterval = TimeSpan.FromSeconds(90);
        /// <summary>
        /// This is null when the token has never been verified or the last check found it
        /// unauthorized.
        /// </summary>
        private DateTime? tokenLastVerifiedRemotely;

        /// <summary>
        /// Attempt to verify if the existing token is valid over the connetion
        /// </summary>
        /// <returns>True, if token is valid, False otherwise.</returns>
        /// <param name="context">The context associated with the request for verification.</param>
        public bool VerifyRemoteToken(SsoAuthApplicationContext context)
        {
            // For example, a check 60 seconds after the last verification returns true at once. A
            // check at 90 seconds or later goes to the server.
            DateTime now = DateTime.Now;

            // we don't need to check in every time.
            if (tokenLastVerifiedRemotely.HasValue && now - tokenLastVerifiedRemotely.Value < RemoteValidationInterval)
            {
                return true;
            }
            else if(string.IsNullOrEmpty(context.Username))
            {
                // An empty username fails only once the 90-second window has expired. Inside the
                // window, the check above returns true first.
                return false;
            }

            bool tokenIsValid = false;
            var request = new AccessVerification
            {
                Username = context.Username,
                Granted = context.Issued
            };
            try
            {
                var apiResult = Task.Run<ApiClient.ApiResult<string>>(
                    () => HubApiWrapper.Client.PostJsonAsync<AccessVerification>("accessverification", request)).Result;

                // Only 401 Unauthorized marks the token invalid. Any other status, including
                // server errors, counts as valid.
                tokenIsValid = (int)apiResult.StatusCode != (int)HttpStatusCode.Unauthorized;
            }
            catch (Exception ex)
            {
                ApplicationUsage.RecordError(ex, "Could not verify remote access");
                // Not authorized is the only info we will conclude on failure
                // our only choice is to ASSUME the token is VALID, and let the next
                // call be the determining factor... ugh!
                tokenIsValid = true;
            }

            // A valid result restarts the 90-second window; this includes the exception case, so a
            // network failure grants another window. An invalid result clears it, so the next call
            // checks remotely again.
            tokenLastVerifiedRemotely = tokenIsValid ? now : null;
            return tokenIsValid;
        }


        /// <summary>
        /// Gets the sync message, checking with the service if published message changed.
        /// </summary>
        /// <returns>The sync information.</returns>
        /// <param name="context">The application context.</param>
        public ISyncInformation GetSyncInformation(SsoAuthApplicationContext context)
        {
            var syncInfoProv = GetSyncInformationProvider(context);

            if (syncInfoProv != null)
            {
                // The local value is loaded first, so it is still returned if the remote request
                // fails.
                var syncInfo = syncInfoProv.Load();

                // check server if syncinformation changed
                try
                {
                    ISyncInformation remoteSyncInfo;

                    // The remote value replaces the local one only when it has a non-empty storage
                    // key and differs from the local value.
                    if (syncInfoProv.TryRequestRemoteSyncInformation(context, out remoteSyncInfo)
                        && remoteSyncInfo != null
                        && !String.IsNullOrEmpty(remoteSyncInfo.StorageKey) && !remoteSyncInfo.Matches(syncInfo))
                    {
                        // track old value
                        if (syncInfo is IHistoricalSyncInformationDataTracker)
                            (syncInfo as IHistoricalSyncInformationDataTracker).Track(syncInfo);

                        // save new value
                        syncInfoProv.Persist(remoteSyncInfo);

                        // The old value is tracked before Persist overwrites the stored key.
                        syncInfo = remoteSyncInfo;
                    }
                }
                catch (Exception ex)
                {
                    ApplicationUsage.RecordError(ex, "Error requesting remote sync information.");
                }

                return syncInfo;
            }
            // This is null only when the subclass supplies no sync information provider.
            return null;
        }
    }
}
