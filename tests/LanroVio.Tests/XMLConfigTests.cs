using System.IO;
using System.Linq;
using XMLConfig;
using Xunit;

namespace LanroVio.Tests
{
    public class XMLConfigTests
    {
        [Fact]
        public void XMLParserKeepsOnlyEnabledTriggersAndAppsThatHaveOne()
        {
            // Config files are read encrypted, so the test XML goes through WriteEncrypted first.
            var file = TestFiles.WriteEncrypted(Path.Combine(TestFiles.NewFolder(), "Config.xml"), TestFiles.ConfigXml);

            // GetInstance is shared between tests, so each test opens its own file before reading
            // XMLConfigs.
            XMLParser.GetInstance.OpenXMLConfig(file);
            var config = XMLParser.GetInstance.XMLConfigs;

            // Word's only trigger is disabled, so Word is left out and Excel remains alone.
            var app = Assert.Single(config.Applications);
            Assert.Equal("Excel", app.Name);
            var trigger = Assert.Single(app.TriggerNames);
            Assert.Equal(101, trigger.Number);
            Assert.Equal("Press", trigger.Trigger.Messages[0].Value);
            Assert.Equal("excel.ico", config.AppIcons[0].Path);
            Assert.Equal("7", config.Version[0].ConfigVersion);
        }

        [Fact]
        public void XMLParserDropsTheWholeConfigWhenAnEnabledFlagIsNotABoolean()
        {
            // One non-boolean enable value makes Applications null for the whole file, not just
            // for that trigger.
            var file = TestFiles.WriteEncrypted(Path.Combine(TestFiles.NewFolder(), "Config.xml"),
                TestFiles.ConfigXml.Replace(@"enable=""false""", @"enable=""0"""));

            XMLParser.GetInstance.OpenXMLConfig(file);

            Assert.Null(XMLParser.GetInstance.XMLConfigs.Applications);
        }

        [Fact]
        public void VoiceXMLParserKeepsOnlyEnabledCommands()
        {
            // Voice commands mark enable with "1" and "0", unlike the trigger file's true and
            // false.
            var file = TestFiles.WriteEncrypted(Path.Combine(TestFiles.NewFolder(), "VoiceConfig.xml"), @"<Configuration>
  <Version VoiceConfigVersion=""3"" />
  <App name=""Excel""><cmd name=""保存"" sendKey1=""^s"" enable=""1"" /><cmd name=""切り取り"" sendKey1=""^x"" enable=""0"" /></App>
  <App name=""Word""><cmd name=""太字"" sendKey1=""^b"" enable=""0"" /></App>
  <AppIcon name=""Excel"" path=""excel.ico"" />
</Configuration>");

            VoiceXMLParser.GetInstance.OpenXMLConfig(file);
            var config = VoiceXMLParser.GetInstance.XMLConfigs;

            var app = Assert.Single(config.Applications);
            // Word's only command is disabled, so Word drops out, and Excel keeps just its enabled
            // command.
            Assert.Equal("保存", Assert.Single(app.VoiceCommands).Name);
            Assert.Equal("3", config.Version[0].VoiceConfigVersion);
        }

        [Fact]
        public void UserXMLParserReadsTheSettingAndUpdatesOrAddsAttributes()
        {
            var file = Path.Combine(TestFiles.NewFolder(), "UserConfig.xml");
            // This file is written as plain XML, unlike the trigger and voice files above.
            File.WriteAllText(file, @"<Configuration><UserSetting count=""4"" adviceEnabled=""True"" voiceScore=""0.5"" /></Configuration>");
            var parser = UserXMLParser.GetInstance;

            parser.OpenXMLConfig(file);
            Assert.Equal(4, parser.XMLConfigs.UserSettings[0].Count);
            Assert.Equal(0.5, parser.XMLConfigs.UserSettings[0].VoiceScore);

            // An existing attribute is changed in place and a missing one is added; the change is
            // saved to the file.
            parser.UpdateXMLConfig("adviceEnabled", "False");
            parser.UpdateXMLConfig("tutorialSettings", "True");

            // Single confirms that the updates did not add a second UserSetting.
            var setting = parser.XMLConfigs.UserSettings.Single();
            Assert.Equal("False", setting.AdviceEnabled);
            Assert.Equal("True", setting.TutorialSettings);
            Assert.Contains(@"tutorialSettings=""True""", File.ReadAllText(file));
        }
    }
}
