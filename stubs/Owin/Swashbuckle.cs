// Stand-in for Swashbuckle.Core's Swashbuckle.Application (not served here): takes the calls
// SwaggerConfig.Register makes and keeps nothing; it serves no documentation pages.
using System;
using System.Web.Http;

namespace Swashbuckle.Application
{
    public static class HttpConfigurationExtensions
    {
        /// <summary>
        /// Only runs configure, unlike Swashbuckle, which also maps its swagger docs route on
        /// httpConfig.
        /// </summary>
        public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration httpConfig, Action<SwaggerDocsConfig> configure)
        {
            configure(new SwaggerDocsConfig());
            return new SwaggerEnabledConfiguration();
        }
    }

    public class SwaggerDocsConfig
    {
        public void SingleApiVersion(string version, string title) { }

        public void IncludeXmlComments(string filePath) { }

        public ApiKeySchemeBuilder ApiKey(string name) { return new ApiKeySchemeBuilder(); }
    }

    public class ApiKeySchemeBuilder
    {
        public ApiKeySchemeBuilder Description(string description) { return this; }
        public ApiKeySchemeBuilder Name(string name) { return this; }
        public ApiKeySchemeBuilder In(string where) { return this; }
    }

    public class SwaggerEnabledConfiguration
    {
        internal SwaggerEnabledConfiguration() { }

        public void EnableSwaggerUi(Action<SwaggerUiConfig> configure)
        {
            configure(new SwaggerUiConfig());
        }
    }

    public class SwaggerUiConfig
    {
        public void EnableApiKeySupport(string name, string apiKeyIn) { }
        public void DisableValidator() { }
    }
}
