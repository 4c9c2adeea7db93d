// Stand-in for the packages Owin, Microsoft.Owin, Microsoft.Owin.Hosting, Microsoft.Owin.Cors and
// Microsoft.AspNet.WebApi.Owin (not served here): a small host on HttpListener that runs the
// middleware in registration order and hands requests to Web API's HttpServer.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Hosting;
using Microsoft.Owin;
using Microsoft.Owin.Cors;

namespace Owin
{
    public enum PipelineStage { Authenticate }

    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware, params object[] args);
    }

    internal class AppBuilder : IAppBuilder
    {
        readonly List<Tuple<Type, object[]>> _middleware = new List<Tuple<Type, object[]>>();

        public IAppBuilder Use(object middleware, params object[] args)
        {
            // Only a middleware Type is accepted here, and anything else fails the cast;
            // Microsoft.Owin's AppBuilder also takes delegates and middleware instances.
            _middleware.Add(Tuple.Create((Type)middleware, args));
            return this;
        }

        // The first registered middleware is the outermost; the end of the chain answers 404.
        internal OwinMiddleware Build()
        {
            OwinMiddleware next = new NotFoundMiddleware();
            for (int i = _middleware.Count - 1; i >= 0; i--)
            {
                var args = new List<object> { next };
                args.AddRange(_middleware[i].Item2);
                next = (OwinMiddleware)Activator.CreateInstance(_middleware[i].Item1, args.ToArray());
            }
            return next;
        }
    }

    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            // The options are never read: CorsMiddleware echoes every Origin with credentials
            // allowed and grants any preflight. Microsoft.Owin.Cors does that only under a
            // permissive policy such as AllowAll.
            return app.Use(typeof(CorsMiddleware), options);
        }
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            return app.Use(typeof(WebApiMiddleware), new HttpServer(configuration));
        }
    }

    internal class NotFoundMiddleware : OwinMiddleware
    {
        public NotFoundMiddleware() : base(null) { }

        public override Task Invoke(IOwinContext context)
        {
            context.Response.StatusCode = 404;
            return Task.FromResult(0);
        }
    }

    internal class CorsMiddleware : OwinMiddleware
    {
        public CorsMiddleware(OwinMiddleware next, CorsOptions options) : base(next) { }

        public override Task Invoke(IOwinContext context)
        {
            string origin = context.Request.Headers.Get("Origin");
            if (origin == null)
                return Next.Invoke(context);
            var response = ((OwinContext)context).Listener.Response;
            response.AddHeader("Access-Control-Allow-Origin", origin);
            response.AddHeader("Access-Control-Allow-Credentials", "true");
            string method = context.Request.Headers.Get("Access-Control-Request-Method");
            if (context.Request.Method != "OPTIONS" || method == null)
                return Next.Invoke(context);
            // Preflight: answered here, allowing whatever was asked for.
            response.AddHeader("Access-Control-Allow-Methods", method);
            string headers = context.Request.Headers.Get("Access-Control-Request-Headers");
            if (headers != null)
                response.AddHeader("Access-Control-Allow-Headers", headers);
            context.Response.StatusCode = 200;
            return Task.FromResult(0);
        }
    }

    internal class WebApiMiddleware : OwinMiddleware
    {
        readonly HttpMessageInvoker _server;
        readonly HttpConfiguration _config;

        public WebApiMiddleware(OwinMiddleware next, HttpServer server) : base(next)
        {
            _server = new HttpMessageInvoker(server);
            _config = server.Configuration;
        }

        /// <summary>
        /// Next is never called, so middleware registered after UseWebApi is never reached. Web
        /// API's own OWIN adapter, HttpMessageHandlerAdapter, passes a request on when no route
        /// matches it.
        /// </summary>
        public override async Task Invoke(IOwinContext context)
        {
            var listener = ((OwinContext)context).Listener;
            var request = new HttpRequestMessage(new HttpMethod(listener.Request.HttpMethod), listener.Request.Url);
            var body = new MemoryStream();
            await listener.Request.InputStream.CopyToAsync(body);
            body.Position = 0;
            request.Content = new StreamContent(body);
            foreach (string name in listener.Request.Headers)
            {
                string value = listener.Request.Headers[name];
                if (!request.Headers.TryAddWithoutValidation(name, value))
                    request.Content.Headers.TryAddWithoutValidation(name, value);
            }
            request.Properties[HttpPropertyKeys.RequestContextKey] = new HttpRequestContext
            {
                Configuration = _config,
                Principal = context.Request.User,
                IsLocal = IPAddress.IsLoopback(listener.Request.RemoteEndPoint.Address),
                VirtualPathRoot = "/"
            };

            HttpResponseMessage reply = await _server.SendAsync(request, CancellationToken.None);
            var response = listener.Response;
            response.StatusCode = (int)reply.StatusCode;
            foreach (var h in reply.Headers)
                response.AddHeader(h.Key, string.Join(", ", h.Value));
            if (reply.Content != null)
            {
                foreach (var h in reply.Content.Headers)
                    if (h.Key != "Content-Length")
                        response.AddHeader(h.Key, string.Join(", ", h.Value));
                byte[] data = await reply.Content.ReadAsByteArrayAsync();
                response.OutputStream.Write(data, 0, data.Length);
            }
        }
    }
}

namespace Microsoft.Owin
{
    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next) { Next = next; }

        protected OwinMiddleware Next { get; set; }

        public abstract Task Invoke(IOwinContext context);
    }

    public interface IOwinContext
    {
        IOwinRequest Request { get; }
        IOwinResponse Response { get; }
    }

    public interface IOwinRequest
    {
        string Method { get; }
        NameValueCollection Headers { get; }
        IDictionary<string, object> Environment { get; }
        IPrincipal User { get; set; }
    }

    public interface IOwinResponse
    {
        int StatusCode { get; set; }
        void Write(string text);
    }

    // One request on the HttpListener; request and response are views on it.
    internal class OwinContext : IOwinContext, IOwinRequest, IOwinResponse
    {
        internal readonly HttpListenerContext Listener;

        internal OwinContext(HttpListenerContext listener)
        {
            Listener = listener;
            Environment["server.RemoteIpAddress"] = listener.Request.RemoteEndPoint.Address.ToString();
            Environment["server.RemotePort"] = listener.Request.RemoteEndPoint.Port.ToString();
        }

        public IOwinRequest Request => this;
        public IOwinResponse Response => this;
        public string Method => Listener.Request.HttpMethod;
        public NameValueCollection Headers => Listener.Request.Headers;
        /// <summary>
        /// Only the two server.Remote* keys are set here, and User is kept outside the dictionary.
        /// In Microsoft.Owin the environment also carries the owin.* request and response keys and
        /// holds the user as server.User.
        /// </summary>
        public IDictionary<string, object> Environment { get; } = new Dictionary<string, object>();
        public IPrincipal User { get; set; }

        public int StatusCode
        {
            get { return Listener.Response.StatusCode; }
            set { Listener.Response.StatusCode = value; }
        }

        public void Write(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            Listener.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}

namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        public static readonly CorsOptions AllowAll = new CorsOptions();
    }
}

namespace Microsoft.Owin.Extensions
{
    public static class IntegratedPipelineExtensions
    {
        // Stages belong to an IIS pipeline; on HttpListener the registration order is the order.
        public static global::Owin.IAppBuilder UseStageMarker(this global::Owin.IAppBuilder app, global::Owin.PipelineStage stage)
        {
            return app;
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        // Throws where the listener cannot bind; the returned host stops listening when disposed.
        public static IDisposable Start(string url, Action<global::Owin.IAppBuilder> startup)
        {
            var builder = new global::Owin.AppBuilder();
            startup(builder);
            OwinMiddleware app = builder.Build();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (Exception) { return; }
                    Task.Run(() => Serve(app, ctx));
                }
            }) { IsBackground = true, Name = "WebApp " + url };
            thread.Start();
            return listener;
        }

        static async Task Serve(OwinMiddleware app, HttpListenerContext ctx)
        {
            try
            {
                await app.Invoke(new OwinContext(ctx));
            }
            catch (Exception)
            {
                ctx.Response.StatusCode = 500;
            }
            ctx.Response.Close();
        }
    }
}
