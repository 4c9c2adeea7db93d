using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security.ApiKey.Contexts;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Security.ApiKey
{
    internal class ApiKeyAuthenticationHandler : AuthenticationHandler<ApiKeyAuthenticationOptions>
    {
        /// <summary>
        /// Returns a ticket only when the header has the configured prefix and the provider
        /// validates the key. Any other request is left anonymous here rather than rejected.
        /// </summary>
        protected override async Task<AuthenticationTicket> AuthenticateCoreAsync()
        {
            // get API Key header
            var authorizationHeader = Request.Headers.Get(Options.Header);

            // validate it is present and starts with API key key
            if (!string.IsNullOrWhiteSpace(authorizationHeader) &&
                authorizationHeader.StartsWith(Options.HeaderKey, StringComparison.OrdinalIgnoreCase))
            {
                // grab the Api value
                string apiKey = authorizationHeader.Substring(Options.HeaderKey.Length).Trim();

                // setup that context for the event
                var context = new ApiKeyValidateIdentityContext(Context, Options, apiKey);

                // fire event to validate
                await Options.Provider.ValidateIdentity(context);

                // validated!
                if (context.IsValidated)
                {
                    // Get Claims from event context
                    var claims = await Options.Provider.GenerateClaims(new ApiKeyGenerateClaimsContext(Context, Options, apiKey));

                    // create an identity from exposed claims
                    var identity = new ClaimsIdentity(claims, Options.AuthenticationType);
                    // The identity's authentication type comes from the options, which is "API
                    // Key" unless changed.
                    return new AuthenticationTicket(identity, new AuthenticationProperties() { IssuedUtc = DateTime.UtcNow });
                }
            }
            // invalid, will be null if validate event is not called or context is not Validated
            return null;
        }
    }
}
