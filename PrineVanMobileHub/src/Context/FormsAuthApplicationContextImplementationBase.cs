using System;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Context.SyncInformation;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api.Data;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;

namespace PrineVan.Mobile.Hub.Context
{
  /// <summary>
  /// Abstract implementation of FormsAuthApplicationContext.Implementation interface.
  /// </summary>
  public abstract class FormsAuthApplicationContextImplementationBase : FormsAuthApplicationContext.Implementation
  {
    #region Fields

    /// <summary>
    /// Within 90 seconds of the last successful remote check, VerifyRemoteToken answers true
    /// without a network call.
    /// </summary>
    private static TimeSpan RemoteValidationInterval = TimeSpan.FromSeconds(90);
    /// <summary>
    /// This is tracked per implementation instance, not per context, so contexts that share an
    /// implementation share the window.
    /// </summary>
    private DateTime? tokenLastVerifiedRemotely;
    #endregion

    public abstract bool IsConnected { get; }
    #region Abstract Methods

    public abstract ISettingProvider GetSettings(FormsAuthApplicationContext context);
    public abstract IPropertyProvider GetProperties(FormsAuthApplicationContext context);
    public abstract ISyncInformationProvider GetSyncInformationProvider(FormsAuthApplicationContext context);

    
    #endregion

    #region FormsAuthApplicationContext.Implementation

    #region RequestRemoteToken

    /// <summary>
    /// Initialize the forms authentication context by acquiring a new token from the remote server.
    /// This method retrieves the PartnerId and Username properties from the context and uses the password
    /// provided to request a new token.
    /// </summary>
    /// <param name="context">Context to initialize.</param>
    /// <param name="password">Password to validate the username entered (required to acquire a token).</param>
    /// <returns>Flag indicating success or failure of the token request.</returns>
    public bool RequestRemoteToken(FormsAuthApplicationContext context, string password, out string token, out DateTime? expires, out int? primaryLocation, out Guid? id)
    {
      // Initialize return values
      token = null;
      // Every out value is set before the try, so the failure and exception paths return nulls.
      expires = null;
      id = null;
      primaryLocation = null;

      // Build token request
      FormsAuthRequest request = new FormsAuthRequest()
      {
        PartnerId = context.PartnerId,
        Username = context.Username,
        Password = password
      };

      // Only PartnerId and Username go into the log arguments, and the password is kept out.
      string args = string.Format("PartnerId={0}, Username={1}", request.PartnerId, request.Username);
      bool isAuthorized = false;
      try
      {
        // The call runs on the thread pool and blocks on Result, so it does not need the caller's
        // synchronization context. Failures surface as exceptions caught below.
        var response = Task.Run(() => Hub.Client.PostJsonAsyncUnauthenticated("formsauth", request, false)).Result;

        if (Hub.IsSuccessStatusCode(response.StatusCode))
        {
          var tokenModel = JsonConvert.DeserializeObject<AuthToken>(response.Result);
          // A response without a token or without a UserIdentifier is treated as a failed login,
          // and nothing is logged.
          if (tokenModel != null && !string.IsNullOrEmpty(tokenModel.Token))
          {
            if (tokenModel.UserIdentifier != null)
            {
              token = tokenModel.Token;
              expires = tokenModel.Expires;
              id = tokenModel.UserIdentifier;
              primaryLocation = tokenModel.PrimaryLocation;
              // A successful login counts as a remote verification and opens the 90 second window.
              // It uses local DateTime.Now, the same clock VerifyRemoteToken compares with.
              this.tokenLastVerifiedRemotely = DateTime.Now;
              isAuthorized = true;
            }
          }
        }
        else
        {
          ApplicationUsage.Debug("Authentication Failed", args);
        }
      }
      catch (Exception ex)
      {
        isAuthorized = false;
        ApplicationUsage.RecordError(ex, "Could not authenticate", args);
      }

      return isAuthorized;
    }

    #endregion

    #region VerifyRemoteToken

    /// <summary>
    /// Verify the stored authentication token information is still valid by calling the 
    /// remote verification method.
    /// </summary>
    /// <returns>Flag indicating if the token meets validation rules.</returns>
    public bool VerifyRemoteToken(FormsAuthApplicationContext context)
    {
      // Don't attempt remote validation if criteria are not met for doing so
      DateTime now = DateTime.Now;
      if (this.tokenLastVerifiedRemotely.HasValue && now - this.tokenLastVerifiedRemotely.Value < RemoteValidationInterval)
      {
        // Interval between remote checks has not yet expired
        return true;
      }
      // This returns false without touching the timestamp.
      if (string.IsNullOrEmpty(context.Username))
      {
        // Invalid username stored in this context
        return false;
      }

      // Set valid flag initial
      bool isValid = false;

      // Build verification request
      AccessVerification request = new AccessVerification()
      {
        Username = context.Username,
        Granted = context.Issued
      };
      
      // Call remote token requestor
      try
      {
        var response = Task.Run(() => Hub.Client.PostJsonAsync("accessverification", request, false)).Result;

        // Only 401 marks the token invalid. Any other status, including server errors, counts as
        // valid.
        isValid = (int)response.StatusCode != (int)HttpStatusCode.Unauthorized;
      }
      catch (Exception ex)
      {
        ApplicationUsage.RecordError(ex, "Could not verify remote access");
        // A call that throws also counts as valid, so the window restarts even when the server
        // could not be reached.
        isValid = true;
      }

      // A rejection clears the timestamp, so the next call goes to the server again.
      this.tokenLastVerifiedRemotely = isValid ? now : null;
      return isValid;
    }

    #endregion

    #region GetSyncInformation

    /// <summary>
    /// Get the synchronization information either locally, or from the remote server.
    /// </summary>
    /// <param name="context">Context of current call.</param>
    /// <returns>Synchronization information.</returns>
    public ISyncInformation GetSyncInformation(FormsAuthApplicationContext context)
    {
      // Get the synchronization information provider from the abstract implementation
      ISyncInformationProvider provider = this.GetSyncInformationProvider(context);
      // Without a provider there is no sync information at all and null is returned.
      if (provider != null)
      {
        // Load and start with what we have locally
        ISyncInformation information = provider.Load();

        try
        {
          // Request the remote information
          ISyncInformation remoteInfo;
          // Remote information replaces the local copy only when the request succeeded and
          // returned a storage key that differs from the local copy.
          if (provider.TryRequestRemoteSyncInformation(context, out remoteInfo) && remoteInfo != null && !string.IsNullOrEmpty(remoteInfo.StorageKey) && !remoteInfo.Matches(information))
          {
            // Track the creation of the new synchronization information and local settings for historical purposes
            if (information is IHistoricalSyncInformationDataTracker)
            {
              (information as IHistoricalSyncInformationDataTracker).Track(information);
            }

            // Persist the remote sync information locally and return
            provider.Persist(remoteInfo);
            information = remoteInfo;
          }
        }
        catch (Exception ex)
        {
          // On any error the locally loaded information, which may be null, is returned unchanged.
          ApplicationUsage.RecordError(ex, "Error requesting remote sync information.");
        }

        // Return what we have
        return information;
      }
      return null;
    }

    #endregion

    #endregion
  }
}
