/*
 * Loads an encrypted configuration file into one shared instance and keeps only the voice-command
 * data. OpenXMLConfig gets a reader over the decrypted text from XMLDecrypt, Deserialize reads and
 * closes it, and MapValidVoiceCommands builds a new XMLDoc with the apps that have enabled
 * commands, the app icons and each VoiceConfigVersion. XMLConfigs exposes that result. A missing
 * file throws out of OpenXMLConfig, while a failed decrypt or parse leaves XMLConfigs with null
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XMLConfig.Interface;
using XMLConfig.Model;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Diagnostics;

namespace XMLConfig
{
    /// <summary>
    /// XMLファイルのパーサークラス（シングルトン）
    /// </summary>
    public sealed class VoiceXMLParser : IXMLParser
    {
        private string _app;
        private string _version;
        private string _trigger;
        private string _triggerName;
        private string _message;
        private XMLDoc _config;
        private XmlDocument _xmlDoc;

        /// <summary>
        /// 外部プロパティ
        /// </summary>
        public XMLDoc XMLConfigs { get { return _config; } }
        private static readonly VoiceXMLParser _instance = new VoiceXMLParser();

        /// <summary>
        /// インスタンスを取得
        /// </summary>
        public static VoiceXMLParser GetInstance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 回答を受理する最小信頼度
        /// チェックボックスONの場合はこちらの値を使用
        /// </summary>
        public static double EnableDefaultScore
        {
            get
            {
                // Not read from the file, so it stays 0.8 whatever voiceScore the UserSetting
                // element holds.
                return 0.8;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private VoiceXMLParser()
        {
            _app = string.Empty;
            _version = string.Empty;
            _trigger = string.Empty;
            _triggerName = string.Empty;
            _message = string.Empty;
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
            StreamReader reader = null;
            // The file is read at once, so a missing path throws here and leaves _config
            // unchanged; decryption runs later, as Deserialize reads the stream.
            XMLDecrypt.SetStreamReader(configFile, ref reader);

            _config = Deserialize(ref reader);
            _config = MapValidVoiceCommands(_config);
        }

        /// <summary>
        /// コンフィグファイルをクラスに変換
        /// </summary>
        /// <param name="reader">コンフィグファイル</param>
        /// <returns>コンフィグ変数</returns>
        private XMLDoc Deserialize(ref StreamReader reader)
        {
            var config = new XMLDoc();
            try
            {
                var serializer = new XmlSerializer(typeof(XMLDoc));
                // On failure an empty XMLDoc with null lists is returned; the reader is closed
                // either way.
                config = (XMLDoc)serializer.Deserialize(reader);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closing the StreamReader also closes the CryptoStream and the MemoryStream
                // beneath it.
                reader.Close();
            }
            return config;
        }

        /// <summary>
        /// 使用可能なデータのみ格納
        /// </summary>
        /// <param name="xml">コンフィグ変数（すべて）</param>
        /// <returns>コンフィグ変数（使用可能なデータのみ）</returns>
        private XMLDoc MapValidVoiceCommands(XMLDoc xml)
        {
            var validConfig = new XMLDoc();
            var apps = new List<XMLApp>();
            var enabledCommands = new List<XMLVoiceCommand>();
            // Any exception in this block, such as a null list or an unparseable enable flag,
            // discards all work and returns the empty validConfig, whose lists are null.
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                for (int i = 0; i < xml.Applications.Count; i++)
                {
                    // アプリ配下の有効な音声コマンドを対象とする
                    enabledCommands = new List<XMLVoiceCommand>();
                    // A null VoiceCommands list throws here. int.Parse throws on null or
                    // non-numeric enable text, so one cmd with enable="true" empties the whole
                    // result, while 0 or 2 only skips that command.
                    for (int j = 0; j < xml.Applications[i].VoiceCommands.Count; j++)
                    {
                        // 有効化フラグチェック
                        if (int.Parse(xml.Applications[i].VoiceCommands[j].Enabled) == 1)
                        {
                            // 有効化フラグがONならば採用
                            enabledCommands.Add(xml.Applications[i].VoiceCommands[j]);
                        }
                    }

                    if (enabledCommands.Any())
                    {
                        // The kept app holds only Name and the enabled commands, which are the
                        // same objects as in the deserialized document; TriggerNames and Version
                        // stay null. An app with no enabled command is left out.
                        apps.Add(new XMLApp { VoiceCommands = enabledCommands, Name = xml.Applications[i].Name});
                    }
                }

                // アプリアイコンパスリスト
                var appIcons = new List<XMLAppIcon>();
                // Icons are copied field by field into new objects; a null AppIcons list throws
                // here and discards the apps gathered above.
                for (int j = 0; j < xml.AppIcons.Count; j++)
                {
                    appIcons.Add(new XMLAppIcon
                    {
                        Name = xml.AppIcons[j].Name,
                        Path = xml.AppIcons[j].Path
                    });
                }

                // バージョンリスト
                var versions = new List<XMLVersion>();
                for (int i = 0; i < xml.Version.Count; i++)
                {
                    // ConfigVersion and AppVersion are not copied and read as null in XMLConfigs.
                    versions.Add(new XMLVersion
                    {
                        VoiceConfigVersion = xml.Version[i].VoiceConfigVersion
                    });
                }

                sw.Stop();

                // UserSettings is not carried over and stays null.
                validConfig = new XMLDoc
                {
                    Applications = apps,
                    AppIcons = appIcons,
                    Version = versions
                };
            }
            catch(Exception)
            {
            }
            return validConfig;
        }

        public void UpdateAppVersion(string appVersion)
        {
        }
    }
}
