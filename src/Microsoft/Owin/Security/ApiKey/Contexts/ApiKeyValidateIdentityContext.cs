/*
 * Context for the provider's validation step; a key counts as accepted only after the provider
 * calls Validate, which sets IsValidated and clears the error flag.
 */
namespace Microsoft.Owin.Security.ApiKey.Contexts
{
    public sealed class ApiKeyValidateIdentityContext : ApiKeyContextBase
    {
        internal ApiKeyValidateIdentityContext(IOwinContext context, ApiKeyAuthenticationOptions options, string apiKey)
            : base(context, options, apiKey)
        { }

        public bool IsValidated { get; private set; }

        public void Validate()
        {
            IsValidated = true;
            HasError = false;
        }
    }
}
