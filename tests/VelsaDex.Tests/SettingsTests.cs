/*
 * Saves a settings reader with an API key, a web login and one host, then loads it into a new
 * reader from the same directory and compares the values. The word secret, which every saved
 * secret contains, must not appear in WallboardSettings.xml, so secrets are stored encrypted and
 * decrypted on load. Loading from an empty directory returns false, and the reloaded active host
 * must be the same object as the single entry in Hosts.
 */
using System.IO;
using Xunit;

namespace VelsaDex.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsSaveAndLoadBackWithEncryptedSecrets()
        {
            string dir = TestDirs.New();
            var reader = new SettingsReader();
            // Even though the load fails, the reader keeps dir, because SaveSettings takes no path
            // and still writes its file there.
            Assert.False(reader.LoadSettings(dir));
            reader.APIKey = "api-secret";
            reader.WebUsername = "web";
            reader.WebPassword = "web-secret";
            var host = new WallboardHostSettings { Name = "Main", Host = "127.0.0.1", Port = 80, Username = "sup", Password = "host-secret", WebserverPort = 40000 };
            reader.Hosts.Add(host);
            reader.ActiveHost = host;
            Assert.True(reader.SaveSettings());

            string xml = File.ReadAllText(Path.Combine(dir, "WallboardSettings.xml"));
            Assert.DoesNotContain("secret", xml);

            var back = new SettingsReader();
            Assert.True(back.LoadSettings(dir));
            Assert.Equal("api-secret", back.APIKey);
            Assert.Equal("web-secret", back.WebPassword);
            WallboardHostSettings loaded = Assert.Single(back.Hosts);
            Assert.Same(loaded, back.ActiveHost);
            Assert.Equal("host-secret", loaded.Password);
            Assert.Equal(80, loaded.Port);
            Assert.Equal(40000, loaded.WebserverPort);
        }
    }
}
