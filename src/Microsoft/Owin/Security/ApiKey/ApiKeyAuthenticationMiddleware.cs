/*
 * Middleware that adds API key authentication to an OWIN pipeline; the Katana base class calls
 * CreateHandler to get a new ApiKeyAuthenticationHandler for each request, passing these options
 * along.
 */
using Microsoft.Owin.Security.Infrastructure;

namespace Microsoft.Owin.Security.ApiKey
{
    public sealed class ApiKeyAuthenticationMiddleware : AuthenticationMiddleware<ApiKeyAuthenticationOptions>
    {
        protected override AuthenticationHandler<ApiKeyAuthenticationOptions> CreateHandler() => new ApiKeyAuthenticationHandler();

        public ApiKeyAuthenticationMiddleware(OwinMiddleware next, global::Owin.IAppBuilder app, ApiKeyAuthenticationOptions options)
            : base(next, options)
        { }
    }
}
