/*
 * Common base for the provider event contexts, carrying the OWIN context, the options and the key
 * text that the handler takes from the header after its prefix.
 */
using Microsoft.Owin.Security.Provider;

namespace Microsoft.Owin.Security.ApiKey.Contexts
{
    public abstract class ApiKeyContextBase : BaseContext<ApiKeyAuthenticationOptions>
    {
        internal ApiKeyContextBase(IOwinContext context, ApiKeyAuthenticationOptions options, string apiKey)
            : base(context, options)
        {
            ApiKey = apiKey;
        }

        public string ApiKey { get; }
        protected bool HasError { get; set; }
    }
}
