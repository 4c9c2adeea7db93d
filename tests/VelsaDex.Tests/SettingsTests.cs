using System.IO;
using Xunit;

namespace VelsaDex.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void StringCipherRoundTripsEveryString()
        {
            foreach (string text in new[] { "", "secret", "<&\"'> ünï" })
            {
                string enc = StringCipher.Encrypt(text, "key");
                Assert.Equal(text, StringCipher.Decrypt(enc, "key"));
                Assert.DoesNotContain("<", enc);
            }
        }
    }
}
