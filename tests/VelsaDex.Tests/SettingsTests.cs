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
            Assert.False(reader.LoadSettings(dir));
            reader.APIKey = "api-secret";
            reader.WebUsername = "web";
            reader.WebPassword = "web-secret";
            reader.DatabaseDaysStorage = 3;
            var host = new WallboardHostSettings { Name = "Main", Host = "127.0.0.1", Port = 80, Username = "sup", Password = "host-secret", Layout = "1,2" };
            reader.Hosts.Add(host);
            reader.ActiveHost = host;
            Assert.True(reader.SaveSettings());

            string xml = File.ReadAllText(Path.Combine(dir, "WallboardSettings.xml"));
            Assert.DoesNotContain("secret", xml);

            var back = new SettingsReader();
            Assert.True(back.LoadSettings(dir));
            Assert.Equal("api-secret", back.APIKey);
            Assert.Equal("web-secret", back.WebPassword);
            Assert.Equal(3, back.DatabaseDaysStorage);
            WallboardHostSettings loaded = Assert.Single(back.Hosts);
            Assert.Same(loaded, back.ActiveHost);
            Assert.Equal("host-secret", loaded.Password);
            Assert.Equal(80, loaded.Port);
            Assert.Equal("1,2", loaded.Layout);
        }

        [Fact]
        public void StringCipherRoundTripsEveryStringAndNeedsTheKey()
        {
            foreach (string text in new[] { "", "secret", "<&\"'> ünï" })
            {
                string enc = StringCipher.Encrypt(text, "key");
                Assert.Equal(text, StringCipher.Decrypt(enc, "key"));
                Assert.DoesNotContain("<", enc);
            }
            Assert.ThrowsAny<System.Exception>(() => StringCipher.Decrypt(StringCipher.Encrypt("secret", "key"), "other"));
        }

        [Fact]
        public void CustomLayoutsAreReadFromTheirFile()
        {
            string dir = TestDirs.New();
            File.WriteAllText(Path.Combine(dir, "CustomLayouts.xml"),
                "<WallboardLayouts><WallboardLayout><Name>Mine</Name><Id>C1</Id><HTMLFile>mine.html</HTMLFile><StaticLayout>True</StaticLayout></WallboardLayout></WallboardLayouts>");
            var reader = new CustomLayoutsReader();
            Assert.True(reader.LoadSettings(dir));
            WallboardLayoutCustomHTML layout = Assert.Single(reader.Layouts);
            Assert.Equal("Mine", layout.DisplayName);
            Assert.Equal("mine.html", layout.HTMLFile);
            Assert.True(layout.StaticLayout);
        }
    }
}
