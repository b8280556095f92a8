/*
 * Holds forms-login identity state and gets a token by sending a password through an injected
 * Implementation, which also supplies settings, properties, sync information, connectivity and
 * remote token checks. The base class's Validate reaches that Implementation through IsConnected
 * and VerifyRemoteToken. Authenticate stores the token, expiry, user id and a local issue time
 * only when every input is present, the device is connected and the request succeeds; otherwise it
 * leaves earlier state as it was.
 */
using System;
using PrineVan.Mobile.Core.Context;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Context.SyncInformation;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Hub.Api.Data;
using Newtonsoft.Json;

namespace PrineVan.Mobile.Hub.Context
{
  public class FormsAuthApplicationContext : BaseAuthApplicationContext
  {
    #region Private Fields

    /// <summary>
    /// Filled on the first read of SyncInformation and then reused; Settings and Properties are
    /// asked of the Implementation on every read.
    /// </summary>
    private ISyncInformation syncInformation;
    private Implementation implementation;
    
    #endregion

    #region Constructors

    public FormsAuthApplicationContext(Implementation implementation, string partnerId, string username)
    {

      if (implementation == null)
      {
        throw new ArgumentNullException("implementation");
      }

      this.implementation = implementation;
      this.PartnerId = partnerId;
      this.Username = username;
    }

    /// <summary>
    /// Restores state saved through GetPersistenceData; with null data every identity field stays
    /// unset, so Validate fails until Authenticate succeeds. The stored AuthenticationMode is not
    /// read.
    /// </summary>
    public FormsAuthApplicationContext(Implementation implementation, IPersistenceData data)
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
        // A null result is not cached, so the next read asks the Implementation again.
        if (this.syncInformation == null)
        {
          this.syncInformation = this.implementation.GetSyncInformation(this);
        }
        return this.syncInformation;
      }
    }

    protected override AuthenticationMode AuthenticationMode
    {
      get { return AuthenticationMode.Forms; }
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

    public bool Authenticate(string password)
    {
      string remoteToken;
      DateTime? remoteExpires;
      Guid? id;
      int? primaryLocationId;

      // Checks run left to right and stop at the first failure, so no token request is sent when a
      // value is empty or the device is offline.
      if (!string.IsNullOrEmpty(this.PartnerId) && !string.IsNullOrEmpty(this.Username) && !string.IsNullOrEmpty(password) && this.IsConnected() && this.RequestRemoteToken(password, out remoteToken, out remoteExpires, out primaryLocationId, out id))
      {
        // The issue time comes from the local UTC clock, not from the server response.
        this.Issued = DateTime.UtcNow;
        this.Token = remoteToken;
        this.Expires = remoteExpires;
        this.UserIdentifier = id;

		// A missing primary location is stored as 0.
		this.Settings.SetIntegerValue("PrimaryLocation", primaryLocationId.GetValueOrDefault());

        this.OnAuthenticated();
        return true;
      }
      return false;
    }

    #endregion
    
    #region Request Token

    private bool RequestRemoteToken(string password, out string token, out DateTime? expires, out int? primaryLocationId, out Guid? id)
    {
      return this.implementation.RequestRemoteToken(this, password, out token, out expires, out primaryLocationId, out id);
    }

    #endregion
    
    #region Implementation Interface

    public interface Implementation
    {
      bool IsConnected { get; }
      ISettingProvider GetSettings(FormsAuthApplicationContext context);
      IPropertyProvider GetProperties(FormsAuthApplicationContext context);
      ISyncInformation GetSyncInformation(FormsAuthApplicationContext context);
      bool RequestRemoteToken(FormsAuthApplicationContext context, string password, out string token, out DateTime? expires, out int? primaryLocation, out Guid? id);
      bool VerifyRemoteToken(FormsAuthApplicationContext context);
    }
    #endregion
  }
}
