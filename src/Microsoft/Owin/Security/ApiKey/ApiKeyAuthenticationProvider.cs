using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.Owin.Security.ApiKey.Contexts;

namespace Microsoft.Owin.Security.ApiKey
{
    public class ApiKeyAuthenticationProvider
    {
        /// <summary>
        /// Must call context.Validate() for a good key; the default validates nothing.
        /// </summary>
        public Func<ApiKeyValidateIdentityContext, Task> OnValidateIdentity { get; set; } = context => Task.FromResult(0);

        public Task ValidateIdentity(ApiKeyValidateIdentityContext context)
        {
            return OnValidateIdentity(context);
        }

        /// <summary>
        /// The identity names the authentication type only; the key itself is not put in a claim.
        /// </summary>
        public Task<IEnumerable<Claim>> GenerateClaims(ApiKeyGenerateClaimsContext context)
        {
            IEnumerable<Claim> claims = new[] { new Claim(ClaimTypes.Name, context.Options.AuthenticationType) };
            return Task.FromResult(claims);
        }
    }
}
