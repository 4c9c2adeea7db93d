/*
 * Settings for API key authentication under the type name "API Key": the header to read, the
 * prefix its value must start with, and the provider that validates keys and supplies claims.
 */
using Microsoft.Owin.Security.ApiKey.Contexts;
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Security.ApiKey
{
    public sealed class ApiKeyAuthenticationOptions : AuthenticationOptions
    {
        public ApiKeyAuthenticationOptions()
            : base("API Key")
        { }

        public string Header { get; set; } = "Authorization";
        public string HeaderKey { get; set; } = "ApiKey";

        public ApiKeyAuthenticationProvider Provider;
    }
}
