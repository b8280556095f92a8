/*
 * Plain settable snapshot of the authentication mode and identity fields; GetPersistenceData fills
 * it, and both context types can be rebuilt from one.
 */
using PrineVan.Mobile.Core.Context;
using System;

namespace PrineVan.Mobile.Hub.Context
{
  public class PersistenceData : IPersistenceData
  {
    public AuthenticationMode AuthenticationMode { get; set; }

    public string PartnerId { get; set; }

    public string Username { get; set; }

    public string Token { get; set; }

    public DateTime? Issued { get; set; }

    public DateTime? Expires { get; set; }

    public Guid? UserIdentifier { get; set; }
  }
}
