/*
 * Registers the API key middleware on an OWIN app builder, creating default options (header
 * Authorization, prefix ApiKey) when none are given and rejecting a null builder.
 */
using System;
using Microsoft.Owin.Extensions;

namespace Microsoft.Owin.Security.ApiKey
{
    public static class IAppBuilderExtensions
    {
        public static global::Owin.IAppBuilder UseApiKeyAuthentication(
            this global::Owin.IAppBuilder app,
            ApiKeyAuthenticationOptions options = null)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }

            if (options == null)
            {
                options = new ApiKeyAuthenticationOptions();
            }

            app.Use(typeof(ApiKeyAuthenticationMiddleware), app, options);
            // Marks the stage so the IIS integrated pipeline runs this middleware during
            // authentication.
            app.UseStageMarker(global::Owin.PipelineStage.Authenticate);
            return app;
        }
    }
}
