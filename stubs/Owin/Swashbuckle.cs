// Stand-in for Swashbuckle.Core's Swashbuckle.Application (not served here): takes the settings
// SwaggerConfig.Register gives and keeps them; it serves no documentation pages.
using System;
using System.Collections.Generic;
using System.Web.Http;

namespace Swashbuckle.Application
{
    public static class HttpConfigurationExtensions
    {
        public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration httpConfig, Action<SwaggerDocsConfig> configure)
        {
            var docs = new SwaggerDocsConfig();
            configure(docs);
            httpConfig.Properties["Swagger"] = docs;
            return new SwaggerEnabledConfiguration(httpConfig);
        }
    }

    public class SwaggerDocsConfig
    {
        public string Version, Title;
        public readonly List<string> XmlCommentPaths = new List<string>();
        public readonly List<ApiKeySchemeBuilder> ApiKeys = new List<ApiKeySchemeBuilder>();

        public void SingleApiVersion(string version, string title) { Version = version; Title = title; }

        public void IncludeXmlComments(string filePath) { XmlCommentPaths.Add(filePath); }

        public ApiKeySchemeBuilder ApiKey(string name)
        {
            var scheme = new ApiKeySchemeBuilder { SchemeName = name };
            ApiKeys.Add(scheme);
            return scheme;
        }
    }

    public class ApiKeySchemeBuilder
    {
        public string SchemeName, SchemeDescription, KeyName, KeyIn;

        public ApiKeySchemeBuilder Description(string description) { SchemeDescription = description; return this; }
        public ApiKeySchemeBuilder Name(string name) { KeyName = name; return this; }
        public ApiKeySchemeBuilder In(string where) { KeyIn = where; return this; }
    }

    public class SwaggerEnabledConfiguration
    {
        readonly HttpConfiguration _httpConfig;

        internal SwaggerEnabledConfiguration(HttpConfiguration httpConfig) { _httpConfig = httpConfig; }

        public void EnableSwaggerUi(Action<SwaggerUiConfig> configure)
        {
            var ui = new SwaggerUiConfig();
            configure(ui);
            _httpConfig.Properties["SwaggerUi"] = ui;
        }
    }

    public class SwaggerUiConfig
    {
        public string ApiKeyName, ApiKeyIn;
        public bool ValidatorDisabled;

        public void EnableApiKeySupport(string name, string apiKeyIn) { ApiKeyName = name; ApiKeyIn = apiKeyIn; }
        public void DisableValidator() { ValidatorDisabled = true; }
    }
}
