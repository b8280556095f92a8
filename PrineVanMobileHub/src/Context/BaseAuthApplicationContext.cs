using System;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Context.SyncInformation;

namespace PrineVan.Mobile.Hub.Context
{
  /// <summary>
  /// Base for the Forms and SSO auth contexts. It holds the credential and token state, and
  /// subclasses supply connectivity and remote verification.
  /// </summary>
  public abstract class BaseAuthApplicationContext : IApplicationContext, IIdentityContext, ILogContextProvider, IPersistedContext
  {
    #region Public Events

    public event EventHandler Invalidated;

    #endregion

    #region Abstract Members

    public abstract ISettingProvider Settings { get; }
    public abstract IPropertyProvider Properties { get; }
    public abstract ISyncInformation SyncInformation { get; }
    protected abstract AuthenticationMode AuthenticationMode { get; }

    protected abstract bool VerifyRemoteToken();
    protected abstract bool IsConnected();

    #endregion

    #region Public Methods

    /// <summary>
    /// Local checks come first and need no network. Expiry is compared against UtcNow. The remote
    /// check runs only when connected, so while offline a locally valid token passes.
    /// </summary>
    public bool Validate()
    {
      // Validate the fields are present
      if (string.IsNullOrEmpty(this.PartnerId) || string.IsNullOrEmpty(this.Username) || string.IsNullOrEmpty(this.Token) || (this.Expires.HasValue && this.Expires.Value < DateTime.UtcNow))
      {
        // Each failure path calls its own hook before returning false, so subclasses can tell
        // local failures from remote ones.
        this.OnLocalValidateFailed();
        return false;
      }

      if (this.IsConnected())
      {
        //  In SSO Mode, per the ISO validation spec, we may not ask for a new token
        //  Isntead, any time there is connectivity, we will refresh the token expiration using the recent-use API
        if (!this.VerifyRemoteToken())
        {
          this.OnRemoteValidateFailed();
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Only token state is cleared. PartnerId and Username survive, so a later Authenticate can
    /// reuse them.
    /// </summary>
    public void Invalidate()
    {
      this.Token = null;
      this.Issued = null;
      this.Expires = null;
      this.UserIdentifier = null;

      // The event field is null when nothing has subscribed.
      if (this.Invalidated != null)
      {
        this.Invalidated(this, EventArgs.Empty);
      }
      // Subscribers are notified before the subclass hook runs.
      this.OnInvalidated();
    }

    #endregion

    #region IPersistedContext Implementation

    /// <summary>
    /// AuthenticationMode comes from the subclass, so the snapshot records which kind of context
    /// produced it.
    /// </summary>
    public IPersistenceData GetPersistenceData()
    {
      return new PersistenceData()
      {
        AuthenticationMode = this.AuthenticationMode,
        PartnerId = this.PartnerId,
        Username = this.Username,
        Token = this.Token,
        Issued = this.Issued,
        Expires = this.Expires,
        UserIdentifier = this.UserIdentifier
      };
    }

    #endregion

    #region Virtual Methods

    // Optional overloads
    protected virtual void OnAuthenticated() { }
    protected virtual void OnLocalValidateFailed() { }
    protected virtual void OnRemoteValidateFailed() { }
    protected virtual void OnInvalidated() { }

    #endregion

    #region Public Properties (ReadOnly * Protected Set)

    /// <summary>
    /// Gets the stored PartnerId for auth-validated requests
    /// </summary>
    public string PartnerId { get; protected set; }

    /// <summary>
    /// Gets the stored username for auth-validated requests
    /// </summary>
    public string Username { get; protected set; }

    /// <summary>
    /// Gets the stored token for auth-validated requests
    /// </summary>
    public string Token { get; protected set; }

    /// <summary>
    /// Gets the date the token was granted
    /// </summary>
    public DateTime? Issued { get; protected set; }

    /// <summary>
    /// Gets the token expire date
    /// </summary>
    public DateTime? Expires { get; protected set; }

    /// <summary>
    /// Gets the user identifier
    /// </summary>
    public Guid? UserIdentifier { get; protected set; }

    
    #endregion

    #region ILogContextProvider Implementation

    string ILogContextProvider.GetContext()
    {
      // Any mode other than Forms is reported as "SSO".
      return this.AuthenticationMode != AuthenticationMode.Forms ? "SSO" : "Forms";
    }

    #endregion
  }
}
