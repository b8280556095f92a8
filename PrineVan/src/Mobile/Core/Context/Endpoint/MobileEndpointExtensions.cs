/*
 * Reads authentication and upgrade settings from mobile endpoints. Forms authentication takes
 * precedence: when it is enabled the mode is Forms and no primary identity provider is offered,
 * while SSO counts only when its settings and an identity provider list are present.
 */
using System.Linq;

namespace PrineVan.Mobile.Core.Context.Endpoint
{
	/// <summary>
	/// Container for viewing mobile endpoint's configurations
	/// </summary>
	public static class MobileEndpointExtensions
	{
		public static bool TryGetAuthenticationMode(this IMobileEndpoint endpoint, out AuthenticationMode? authenticationMode)
		{
			if (endpoint != null &&
				endpoint.Authentication != null)
			{
				if (endpoint.Authentication.FormsAuthEnabled)
				{
					authenticationMode = AuthenticationMode.Forms;
					return true;
				}
				else if (endpoint.Authentication.SsoAuthEnabled &&
					endpoint.Authentication.SsoAuthSettings != null &&
					endpoint.Authentication.SsoAuthSettings.IdentityProviders != null)
				{
					// Reaching SSO needs the provider list to exist but accepts it empty, whereas
					// TryGetPrimaryIdentityProvider also requires at least one entry.
					authenticationMode = AuthenticationMode.SSO;
					return true;
				}
			}

			authenticationMode = null;
			return false;
		}

		public static bool TryGetPrimaryIdentityProvider(this IMobileEndpoint endpoint, out IIdentityProvider identityProvider)
		{
			if (endpoint != null &&
				endpoint.Authentication != null &&
				!endpoint.Authentication.FormsAuthEnabled &&
				endpoint.Authentication.SsoAuthEnabled &&
				endpoint.Authentication.SsoAuthSettings != null &&
				endpoint.Authentication.SsoAuthSettings.IdentityProviders != null &&
				endpoint.Authentication.SsoAuthSettings.IdentityProviders.Any())
			{
				// The first listed identity provider is taken as the primary one.
				identityProvider = endpoint.Authentication.SsoAuthSettings.IdentityProviders.FirstOrDefault();
				return true;
			}

			identityProvider = null;
			return false;
		}

		public static bool IsMandatoryUpgradeRequired(this IMobileEndpointProvider provider, string partnerId)
		{
			IMobileEndpoint endpoint;

			// False when the provider, partner id or endpoint lookup is missing; true only if the
			// endpoint found flags an upgrade.
			return provider != null &&
				!string.IsNullOrEmpty(partnerId) &&
				provider.TryGetMobileEndpoint(partnerId, out endpoint) &&
				endpoint != null &&
				endpoint.UgradeRequired;
		}
	}
}
