/*
 * Reads and edits the user settings of a plain-text configuration file through one shared
 * instance. OpenXMLConfig records the path, deserializes the file and keeps only the first
 * UserSetting, exposed through XMLConfigs. UpdateXMLConfig edits the file on disk through the
 * XmlDocument, then calls OpenXMLConfig again so XMLConfigs matches the file. OpenXMLConfig must
 * therefore run first. Read and write failures are swallowed, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XMLConfig.Interface;
using XMLConfig.Model;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace XMLConfig
{
    /// <summary>
    /// XMLファイルのパーサークラス（シングルトン）
    /// </summary>
    public sealed class UserXMLParser : IXMLParser
    {
        /// <summary>
        /// Set by OpenXMLConfig and reused by UpdateXMLConfig for loading and saving; while still
        /// empty, Load fails and the update does nothing.
        /// </summary>
        private string _fileName;
        private XMLDoc _config;
        private XmlDocument _xmlDoc;

        /// <summary>
        /// 外部プロパティ
        /// </summary>
        public XMLDoc XMLConfigs { get { return _config; } }
        /// <summary>
        /// Created once at type initialization; with the constructor private, every caller shares
        /// _fileName and _config.
        /// </summary>
        private static readonly UserXMLParser _instance = new UserXMLParser();

        /// <summary>
        /// インスタンスを取得
        /// </summary>
        public static UserXMLParser GetInstance
        {
            get { return _instance; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private UserXMLParser()
        {
            _fileName = string.Empty;
            _config = new XMLDoc();
            _xmlDoc = new XmlDocument();
        }

        /// <summary>
        /// コンフィグファイルを閉じる
        /// </summary>
        public void CloseXMLConfig()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// コンフィグファイルを読み込み
        /// </summary>
        /// <param name="configFile">ファイル名</param>
        public void OpenXMLConfig(string configFile)
        {
            _fileName = configFile;
            // A missing or malformed file makes Deserialize return an XMLDoc with all lists null;
            // the next step then yields an empty UserSettings list rather than null.
            _config = Deserialize(_fileName);
            _config = MapValidUserSetting(_config);
        }

        /// <summary>
        /// コンフィグファイルをクラスに変換
        /// </summary>
        /// <param name="configFile">コンフィグファイル</param>
        /// <returns>コンフィグ変数</returns>
        private XMLDoc Deserialize(string configFile)
        {
            var config = new XMLDoc();
            try
            {
                var serializer = new XmlSerializer(typeof(XMLDoc));
                using (StreamReader reader = File.OpenText(configFile))
                {
                    config = (XMLDoc)serializer.Deserialize(reader);
                }
            }
            catch (Exception)
            {
            }
            return config;
        }

        /// <summary>
        /// 使用可能なデータのみ格納
        /// </summary>
        /// <param name="xml">コンフィグ変数（すべて）</param>
        /// <returns>コンフィグ変数（使用可能なデータのみ）</returns>
        private XMLDoc MapValidUserSetting(XMLDoc xml)
        {
            // The result carries only UserSettings; Applications, AppIcons and Version stay null.
            var validConfig = new XMLDoc();
            var userSetting = new List<XMLUserSetting>();
            try
            {
                // When UserSettings is null or empty, indexing [0] throws, the catch swallows it
                // and the list stays empty, so callers see a count of 0.
                userSetting.Add(new XMLUserSetting
                {
                    Count = xml.UserSettings[0].Count,
                    AdviceEnabled = xml.UserSettings[0].AdviceEnabled,
                    TutorialAnimation = xml.UserSettings[0].TutorialAnimation,
                    TutorialSettings = xml.UserSettings[0].TutorialSettings,
                    NotificationShowTime = xml.UserSettings[0].NotificationShowTime,
                    NotificationWindowSize = xml.UserSettings[0].NotificationWindowSize,
                    NotificationCornerPosition = xml.UserSettings[0].NotificationCornerPosition,
                    AuthCode = xml.UserSettings[0].AuthCode,
                    LastAuthDate = xml.UserSettings[0].LastAuthDate,
                    ComputerId = xml.UserSettings[0].ComputerId,
                    Trial = xml.UserSettings[0].Trial,
                    VoiceEnabled = xml.UserSettings[0].VoiceEnabled,
                    VoiceScore = xml.UserSettings[0].VoiceScore,
                });
            }
            catch(Exception)
            {

            }
            validConfig.UserSettings = userSetting;
            return validConfig;
        }

      

        /// <summary>
        /// コンフィグファイルのユーザ設定を更新
        /// </summary>
        /// <param name="keyName">キー名</param>
        /// <param name="value">置換する文字列</param>
        public void UpdateXMLConfig(string keyName, string value)
        {
            try
            {
                _xmlDoc.Load(_fileName);
                // Matches UserSetting elements directly under the Configuration root, and every
                // match is edited, not just the first one that OpenXMLConfig reads.
                var userSettingNodes = _xmlDoc.SelectNodes("/Configuration/UserSetting");

                for (int i = 0; i < userSettingNodes.Count; i++)
                {
                    var attribute = userSettingNodes[i].Attributes[keyName];
                    if(attribute != null)
                    {
                        attribute.Value = value;
                    }
                    else
                    {
                        // keyName must be a valid XML name, or CreateAttribute throws and the
                        // catch abandons the update before anything is saved.
                        var newAttribute = _xmlDoc.CreateAttribute(keyName);
                        newAttribute.Value = value;
                        userSettingNodes[i].Attributes.Append(newAttribute);
                    }
                }

                _xmlDoc.Save(_fileName);

                // Replaces _config with a new object, so references taken earlier keep old values.
                // A value that fails to parse for a typed attribute, for example voiceScore set to
                // abc, makes this reload yield an empty UserSettings list.
                OpenXMLConfig(_fileName);
            }
            catch(Exception)
            {
            }
        }
    }
}
