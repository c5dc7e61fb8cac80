/*
 * Checks how Settings persists values in the configuration file prepared by TestEnv.Init. Stored
 * API keys must not appear in the file's plain text, yet a new Settings must read them back
 * unchanged. A migration run on an already migrated file must leave its bytes alone, and company
 * values need a selected company.
 */
using System;
using System.IO;
using Xunit;

namespace Pelrivel.Tests
{
    public class ConfigTests
    {
        public ConfigTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void StoredKeys_AreSavedProtected_AndReadBack()
        {
            var settings = new Settings();
            settings.SetLastApiKey(TestEnv.ApiKey);
            settings.SetVendorApiKey("vendor-key-2");
            settings.SaveSettings();

            // Reading the raw file shows the keys are stored transformed; the fresh Settings
            // proves the round trip still recovers them.
            string xml = File.ReadAllText(TestEnv.ConfigPath);
            Assert.DoesNotContain(TestEnv.ApiKey, xml);
            Assert.DoesNotContain("vendor-key-2", xml);
            var again = new Settings();
            Assert.Equal(TestEnv.ApiKey, again.GetLastApiKey());
            Assert.Equal("vendor-key-2", again.GetVendorApiKey());
        }

        [Fact]
        public void Migration_SecondRun_LeavesTheMigratedConfigAsItIs()
        {
            var settings = new Settings();
            byte[] before = File.ReadAllBytes(TestEnv.ConfigPath);

            ConfigMigration.Run(settings);

            Assert.Equal(before, File.ReadAllBytes(TestEnv.ConfigPath));
        }

        [Fact]
        public void GetUserCompanyDateTime_ReadsInvariantAndFinnishFormats()
        {
            // Both values encode 5 March 2024 14:07:09, one month-first with colons, one day-first
            // with dots; "yesterday" fits neither and must give null.
            string uuid = TestEnv.NewCompany("LastRec", "03/05/2024 14:07:09", "LastDownloadSent", "5.3.2024 14.07.09", "Other", "yesterday");
            var settings = new Settings(uuid);

            Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), settings.GetUserCompanyDateTime("LastRec"));
            Assert.Equal(new DateTime(2024, 3, 5, 14, 7, 9), settings.GetUserCompanyDateTime("LastDownloadSent"));
            Assert.Null(settings.GetUserCompanyDateTime("Other"));
        }

        [Fact]
        public void CompanySetting_WithNoCompanySelected_Throws()
        {
            Assert.Throws<NoCompanySelectedException>(() => new Settings().GetUserCompanySetting("OutDir"));
        }
    }
}
