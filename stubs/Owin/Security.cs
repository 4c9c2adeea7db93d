// Stand-in for the package Microsoft.Owin.Security (not served here): authentication options,
// tickets and the middleware/handler pair whose ticket sets the request's user.
using System;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.Owin.Security
{
    public abstract class AuthenticationOptions
    {
        protected AuthenticationOptions(string authenticationType)
        {
            AuthenticationType = authenticationType;
        }

        public string AuthenticationType { get; set; }
    }

    public class AuthenticationProperties
    {
        public DateTimeOffset? IssuedUtc { get; set; }
    }

    public class AuthenticationTicket
    {
        public AuthenticationTicket(ClaimsIdentity identity, AuthenticationProperties properties)
        {
            Identity = identity;
            Properties = properties;
        }

        public ClaimsIdentity Identity { get; private set; }
        public AuthenticationProperties Properties { get; private set; }
    }
}

namespace Microsoft.Owin.Security.Infrastructure
{
    public abstract class AuthenticationMiddleware<TOptions> : OwinMiddleware where TOptions : AuthenticationOptions
    {
        protected AuthenticationMiddleware(OwinMiddleware next, TOptions options) : base(next)
        {
            Options = options;
        }

        public TOptions Options { get; set; }

        protected abstract AuthenticationHandler<TOptions> CreateHandler();

        /// <summary>
        /// Only AuthenticateCoreAsync runs, and its identity replaces the user outright;
        /// Microsoft.Owin.Security also honours AuthenticationMode, merges identities into the
        /// existing user, and runs InvokeAsync, challenges and teardown.
        /// </summary>
        public override async Task Invoke(IOwinContext context)
        {
            AuthenticationHandler<TOptions> handler = CreateHandler();
            handler.Options = Options;
            handler.Context = context;
            AuthenticationTicket ticket = await handler.AuthenticateCoreAsync();
            if (ticket != null && ticket.Identity != null)
                context.Request.User = new ClaimsPrincipal(ticket.Identity);
            await Next.Invoke(context);
        }
    }

    public abstract class AuthenticationHandler<TOptions> where TOptions : AuthenticationOptions
    {
        protected internal TOptions Options { get; internal set; }
        protected internal IOwinContext Context { get; internal set; }
        protected IOwinRequest Request => Context.Request;

        protected internal abstract Task<AuthenticationTicket> AuthenticateCoreAsync();
    }
}

namespace Microsoft.Owin.Security.Provider
{
    public abstract class BaseContext<TOptions>
    {
        /// <summary>
        /// The context argument is dropped; Microsoft.Owin's BaseContext keeps it as OwinContext.
        /// </summary>
        protected BaseContext(IOwinContext context, TOptions options)
        {
            Options = options;
        }

        public TOptions Options { get; private set; }
    }
}
