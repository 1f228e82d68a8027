/*
 * Loads an encrypted configuration file into one shared instance and keeps only the enabled
 * trigger data. OpenXMLConfig gets a decrypting reader from XMLDecrypt, Deserialize reads and
 * closes it, and MapValidTriggers builds a new XMLDoc with the apps that have enabled TriggerName
 * entries, the app icons and each version pair. XMLConfigs exposes that result. It throws only
 * when the file cannot be opened; otherwise a failure leaves an XMLDoc with null lists.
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
    public sealed class XMLParser : IXMLParser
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
        public XMLDoc XMLConfigs { get { return _config; }}
        private static readonly XMLParser _instance = new XMLParser();

        /// <summary>
        /// インスタンスを取得
        /// </summary>
        public static XMLParser GetInstance
        {
            get { return _instance;}
        }
    
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private XMLParser()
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
            // A missing path throws here and leaves _config unchanged; a wrong key or corrupt data
            // shows up only while Deserialize reads.
            XMLDecrypt.SetStreamReader(configFile, ref reader);

            _config = Deserialize(ref reader);
            _config = MapValidTriggers(_config);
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
            catch(Exception)
            {
            }
            finally
            {
                // Runs even when deserialization fails, closing the reader and the decrypting
                // streams under it.
                reader.Close();
            }
            return config;
        }

        /// <summary>
        /// 使用可能なデータのみ格納
        /// </summary>
        /// <param name="xml">コンフィグ変数（すべて）</param>
        /// <returns>コンフィグ変数（使用可能なデータのみ）</returns>
        private XMLDoc MapValidTriggers(XMLDoc xml)
        {
            var validConfig = new XMLDoc();
            var apps = new List<XMLApp>();
            var ttrs = new List<XMLTriggerName>();
            // An exception anywhere here, including a null TriggerNames, AppIcons or Version list,
            // drops everything gathered so far and returns the empty validConfig.
            try
            {
                var sw = new Stopwatch();
                sw.Start();
                for (int i = 0; i < xml.Applications.Count; i++)
                {
                    // アプリ配下の有効なTTRを対象とする
                    ttrs = new List<XMLTriggerName>();
                    for(int j = 0; j < xml.Applications[i].TriggerNames.Count; j++)
                    {
                        // bool.Parse accepts True or False in any case with surrounding spaces,
                        // but null or text such as 1 or yes throws and empties the whole result;
                        // False only skips that entry.
                        if(bool.Parse(xml.Applications[i].TriggerNames[j].Enabled))
                        {
                            ttrs.Add(xml.Applications[i].TriggerNames[j]);
                        }
                    }

                    if(ttrs.Any())
                    {
                        // Keeps Name and Version with the enabled entries, which are the same
                        // objects as in the deserialized document; VoiceCommands stays null. An
                        // app whose entries are all disabled is dropped.
                        apps.Add(new XMLApp { TriggerNames = ttrs, Name = xml.Applications[i].Name, Version = xml.Applications[i].Version });
                    }
                }

                // アプリアイコンパスリスト
                var appIcons = new List<XMLAppIcon>();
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
                    // VoiceConfigVersion is not copied and reads as null in XMLConfigs.
                    versions.Add(new XMLVersion
                    {
                        ConfigVersion = xml.Version[i].ConfigVersion,
                        AppVersion = xml.Version[i].AppVersion
                    });
                }

                sw.Stop();

                // UserSettings is not copied, so it stays null in XMLConfigs.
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
