/*
 * Context handed to the provider when claims are built for a key that has already passed
 * validation.
 */
namespace Microsoft.Owin.Security.ApiKey.Contexts
{
    public sealed class ApiKeyGenerateClaimsContext : ApiKeyContextBase
    {
        internal ApiKeyGenerateClaimsContext(IOwinContext context, ApiKeyAuthenticationOptions options, string apiKey)
            : base(context, options, apiKey)
        {
            
        }
    }
}
