/*
 * Holds single-sign-on identity state for a partner and gets a token by sending an identity key
 * and an external auth token through an injected Implementation, which also supplies settings,
 * properties, sync information, connectivity and remote token checks. Unlike the forms context,
 * the username is not given by the caller but taken from the token response. The base class's
 * Validate reaches the Implementation through IsConnected and VerifyRemoteToken, and a failed
 * Authenticate leaves earlier state unchanged.
 */
using System;
using PrineVan.Mobile.Core.Context.SyncInformation;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Context;

namespace PrineVan.Mobile.Hub.Context
{
  public class SsoAuthApplicationContext : BaseAuthApplicationContext
  {
    #region Private Fields

    /// <summary>
    /// Filled on the first read of SyncInformation and reused afterwards; Settings and Properties
    /// are asked of the Implementation each time.
    /// </summary>
    private ISyncInformation syncInformation;
    private Implementation implementation;

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves Username, Token and the other identity fields unset, so Validate fails until
    /// Authenticate succeeds.
    /// </summary>
    public SsoAuthApplicationContext(Implementation implementation, string partnerId)
    {
      if (implementation == null)
      {
        throw new ArgumentNullException("implementation");
      }

      this.implementation = implementation;
      this.PartnerId = partnerId;
    }

    /// <summary>
    /// Restores state saved through GetPersistenceData; null data leaves every identity field
    /// unset. The AuthenticationMode inside the data is not read.
    /// </summary>
    public SsoAuthApplicationContext(Implementation implementation, IPersistenceData data)
    {
      if (implementation == null)
      {
        throw new ArgumentNullException("implementation");
      }

      this.implementation = implementation;

      if (data != null)
      {
        this.PartnerId = data.PartnerId;
        this.Username = data.Username;
        this.Token = data.Token;
        this.Issued = data.Issued;
        this.Expires = data.Expires;
        this.UserIdentifier = data.UserIdentifier;
      }
    }

    #endregion

    #region Public Properties

    public override ISettingProvider Settings
    {
      get { return this.implementation.GetSettings(this); }
    }

    public override IPropertyProvider Properties
    {
      get { return this.implementation.GetProperties(this); }
    }

    public override ISyncInformation SyncInformation
    {
      get
      {
        if (this.syncInformation == null)
        {
          this.syncInformation = this.implementation.GetSyncInformation(this);
        }
        return this.syncInformation;
      }
    }

    protected override AuthenticationMode AuthenticationMode
    {
      get { return AuthenticationMode.SSO; }
    }

    #endregion

    protected override bool IsConnected()
    {
      return this.implementation.IsConnected;
    }

    protected override bool VerifyRemoteToken()
    {
      return this.implementation.VerifyRemoteToken(this);
    }
    
    #region Public Authenticate

    public bool Authenticate(string identityKey, string authToken)
    {
      string remoteToken;
      DateTime? remoteExpires;
      string username;
      int? primaryLocationId;
      Guid? id;
      
      // Checks stop at the first failure, so no request is sent when the partner id, identity key
      // or auth token is empty or the device is offline.
      if (!string.IsNullOrEmpty(this.PartnerId) && !string.IsNullOrEmpty(identityKey) && !string.IsNullOrEmpty(authToken) && this.IsConnected() && this.RequestRemoteToken(identityKey, authToken, out remoteToken, out remoteExpires, out username, out primaryLocationId, out id))
      {
        this.Issued = DateTime.UtcNow;
        this.Token = remoteToken;
        this.Expires = remoteExpires;
        // Overwrites any earlier username with the one from the server response.
        this.Username = username;
        this.UserIdentifier = id;

	      // Settings is fetched again from the Implementation here; a missing primary location is
	      // saved as 0.
	      this.Settings.SetIntegerValue("PrimaryLocation", primaryLocationId.GetValueOrDefault());

        this.OnAuthenticated();
        return true;
      }
      return false;
    }

    #endregion
    
    #region Request Token

    private bool RequestRemoteToken(string identityKey, string authToken, out string token, out DateTime? expires, out string username, out int? primaryLocation, out Guid? id)
    {
      return this.implementation.RequestRemoteToken(this, identityKey, authToken, out token, out expires, out username, out primaryLocation, out id);
    }
    #endregion
    
    #region Implementation Interface

    public interface Implementation
    {
      bool IsConnected { get; }
      ISettingProvider GetSettings(SsoAuthApplicationContext context);
      IPropertyProvider GetProperties(SsoAuthApplicationContext context);
      ISyncInformation GetSyncInformation(SsoAuthApplicationContext context);
      bool RequestRemoteToken(SsoAuthApplicationContext context, string identityKey, string authToken, out string token, out DateTime? expires, out string username, out int? primaryLocation, out Guid? id);
      bool VerifyRemoteToken(SsoAuthApplicationContext context);
    }

    #endregion
  }
}
