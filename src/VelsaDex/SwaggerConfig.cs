/*
 * Turns on Swagger documentation and its UI for the Web API configuration, with a single v1
 * document, XML comments from the build output, and an API key scheme read from the apiKey header
 * that the UI lets users fill in.
 */
using System;
using System.Web.Http;
using System.IO;

using Swashbuckle.Application;
using System.Reflection;

namespace VelsaDex
{
    public class SwaggerConfig
    {
        private static string GetXmlCommentsFileLocation()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // An assembly named X gives X.XML in the application base directory.
            string fileName = Assembly.GetExecutingAssembly().GetName().Name + ".XML";
            string path = Path.Combine(baseDirectory, fileName);

            return path;
        }

        public static void Register(HttpConfiguration config)
        {
            config.EnableSwagger(c =>
            {
                c.SingleApiVersion("v1", "Go Wallboard API");
                c.IncludeXmlComments(GetXmlCommentsFileLocation());
                c.ApiKey("apiKey")
                    .Description("API Key Authentication")
                    .Name("apiKey")
                    .In("header");
            }
            )
            .EnableSwaggerUi(c =>
            {
                c.EnableApiKeySupport("apiKey", "header");
                c.DisableValidator();
            });
        }
    }
}
