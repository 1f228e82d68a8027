using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SyleLio;
using XMLConfig;
using Xunit;

namespace LanroVio.Tests
{
    public class AppAuthenticationTests
    {
        static string UserConfig(string attributes)
        {
            var file = Path.Combine(TestFiles.NewFolder(), "UserConfig.xml");
            // Each call writes a new file in a new folder, so tests do not share user settings.
            File.WriteAllText(file, "<Configuration><UserSetting count=\"0\" " + attributes + " /></Configuration>");
            // The instance opens its own file when first used, so the test's file is opened after.
            var auth = AppAuthentication.GetInstance;
            UserXMLParser.GetInstance.OpenXMLConfig(file);
            return file;
        }

        /// <summary>A trial start stored as AppAuthentication stores it: Triple DES, as hex.</summary>
        static string StoredTrialStart(DateTime start)
        {
            // The key and IV must be the ones AppAuthentication uses, or the stored start will not
            // decrypt.
            var sjis = Encoding.GetEncoding("Shift_JIS");
            using (var des = new TripleDESCryptoServiceProvider())
            using (var encryptor = des.CreateEncryptor(sjis.GetBytes("PLACEHOLDER_KEY_24_BYTES"), sjis.GetBytes("IV_8BYTE")))
            {
                // The plain text is the date in the current culture's default format, as ASCII.
                var plain = Encoding.ASCII.GetBytes(start.ToString());
                // This gives lower-case hex without dashes: bytes 0A 1B become "0a1b".
                return BitConverter.ToString(encryptor.TransformFinalBlock(plain, 0, plain.Length)).Replace("-", "").ToLower();
            }
        }

        [Fact]
        public void FirstRunStoresAnEncryptedTrialStartAndRunsInTrial()
        {
            var file = UserConfig("");

            Assert.Equal(AppAuthentication.AuthMode.Trial, AppAuthentication.GetInstance.AppAuthMode);

            var trial = UserXMLParser.GetInstance.XMLConfigs.UserSettings[0].Trial;
            // There are at least 16 hex digits, because one 8-byte Triple DES block gives 16.
            Assert.Matches("^[0-9a-f]{16,}$", trial);
            Assert.Contains(trial, File.ReadAllText(file));
            // The trial runs 14 days from the first run.
            Assert.Equal(DateTime.Today.AddDays(14), AppAuthentication.GetInstance.GetTrialLimitDate().Date);
        }

        [Fact]
        public void TrialStartedMoreThanFourteenDaysAgoGivesFree()
        {
            // A start 20 days back is past the 14-day limit, so trial mode is refused and the mode
            // falls to Free.
            UserConfig("trial=\"" + StoredTrialStart(DateTime.Now.AddDays(-20)) + "\"");

            Assert.False(AppAuthentication.GetInstance.EnableTrialMode());
            Assert.Equal(AppAuthentication.AuthMode.Free, AppAuthentication.GetInstance.AppAuthMode);
        }

        [Fact]
        public void UnreachableLicenceServerAnswersOfflineAndDoesNotAuthenticate()
        {
            UserConfig("authCode=\"ABC\"");

            // With no reachable licence server the call answers ERROR_OFFLINE, yet a computer ID
            // is still stored.
            Assert.Equal(AppAuthentication.AuthResult.ERROR_OFFLINE, AppAuthentication.GetInstance.AuthenticationWeb());
            Assert.False(AppAuthentication.GetInstance.AppAuth);
            Assert.False(AppAuthentication.GetInstance.AuthDev);
            Assert.False(string.IsNullOrEmpty(UserXMLParser.GetInstance.XMLConfigs.UserSettings[0].ComputerId));
        }
    }
}
