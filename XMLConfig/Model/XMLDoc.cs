/*
 * Maps the Configuration XML document onto objects for XmlSerializer. XMLDoc holds the four kinds
 * of repeated top-level element, XMLApp holds an application's TriggerName and cmd elements, and
 * XMLTrigger can hold another Trigger to any depth. Each parser deserializes a whole file into
 * XMLDoc and then builds a new XMLDoc with only the subset it keeps, so many properties stay null
 * afterwards. Attributes typed int, double or bool are parsed by the serializer itself, so bad
 * text there fails the whole file. The string enable flags are parsed later by XMLParser and
 * VoiceXMLParser.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace XMLConfig.Model
{
    #region noneuse
    /// <summary>
    /// XMLファイルの構成
    /// </summary>
    [Serializable]
    [XmlRootAttribute("Configuration")]
    public class XMLDoc
    {
        /// <summary>
        /// XmlElement on a list means each Version element sits directly under Configuration with
        /// no wrapper element; the same holds for the other three lists.
        /// </summary>
        [XmlElement("Version")]
        public List<XMLVersion> Version { get; set; }

        [XmlElement("App")]
        public List<XMLApp> Applications { get; set; }

        [XmlElement("AppIcon")]
        public List<XMLAppIcon> AppIcons { get; set; }
        
        [XmlElement("UserSetting")]
        public List<XMLUserSetting> UserSettings { get; set; }

    }

    /// <summary>
    /// バージョン情報
    /// </summary>
    public class XMLVersion
    {
        /// <summary>
        /// XMLParser keeps ConfigVersion and AppVersion from each Version element, while
        /// VoiceXMLParser keeps only VoiceConfigVersion, so each parser's result has the other
        /// fields as null.
        /// </summary>
        [XmlAttribute("ConfigVersion")]
        public string ConfigVersion { get; set; }
        [XmlAttribute("AppVersion")]
        public string AppVersion { get; set; }
        [XmlAttribute("VoiceConfigVersion")]
        public string VoiceConfigVersion { get; set; }
    }

    /// <summary>
    /// アプリ機能情報
    /// </summary>
    public class XMLApp
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("version")]
        public string Version { get; set; }
        /// <summary>
        /// XMLParser keeps an app only if at least one entry here has enable parsed as true.
        /// </summary>
        [XmlElement("TriggerName")]
        public List<XMLTriggerName> TriggerNames { get; set; }
        /// <summary>
        /// VoiceXMLParser keeps an app only if at least one cmd has enable equal to 1.
        /// </summary>
        [XmlElement("cmd")]
        public List<XMLVoiceCommand> VoiceCommands { get; set; }
    }

    /// <summary>
    /// アプリ機能情報（音声対応アプリのみ）
    /// </summary>
    public class VoiceXMLApp
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlElement("cmd")]
        public List<XMLVoiceCommand> VoiceCommands { get; set; }
    }

    /// <summary>
    /// トリガーのリスト（表示に使用）
    /// </summary>
    public class XMLTriggerName 
    {
        [XmlAttribute("value")]
        public string Value { get; set; }
        /// <summary>
        /// A missing int attribute leaves 0, but a present non-integer value fails deserialization
        /// of the whole file.
        /// </summary>
        [XmlAttribute("number")]
        public int Number { get; set; }
        [XmlAttribute("suggestKey")]
        public string SuggestedKey { get; set; }
        [XmlAttribute("voice")]
        public string Voice { get; set; }
        [XmlAttribute("count")]
        public int Count { get; set; }
        /// <summary>
        /// Parsed later with bool.Parse, so it must read true or false in any letter case; an
        /// absent attribute or a value such as 1 makes MapValidTriggers throw and discard every
        /// app.
        /// </summary>
        [XmlAttribute("enable")]
        public string Enabled { get; set; }
        [XmlAttribute("icon")]
        public string Icon { get; set; }
        [XmlElement("Trigger")]
        public XMLTrigger Trigger { get; set; }
        [XmlAttribute("bloglink")]
        public string Bloglink { get; set; }
        [XmlAttribute("operationTime")]
        public int OperationTime { get; set; }
        [XmlAttribute("invalid_time_flag")]
        public string InvalidTimeFlag { get; set; }
        [XmlAttribute("keymapDisp")]
        public string KeymapDisp { get; set; }
        [XmlAttribute("ai_title")]
        public string AITitle { get; set; }
        [XmlAttribute("ai_priority")]
        public string AiPriority { get; set; }


    }
    /// <summary>
    /// トリガーの内容
    /// </summary>
    public class XMLTrigger
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("helptext")]
        public string HelpText { get; set; }
        [XmlAttribute("LControlType")]
        public string LControlType { get; set; }
        [XmlAttribute("ExTrigger")]
        public string ExTrigger { get; set; }
        [XmlAttribute("attribute")]
        public string Attribute { get; set; }
        [XmlAttribute("stepTime")]
        public int StepTime { get; set; }

        [XmlElement("Message", IsNullable=true)]
        public List<XMLMessage> Messages { get; set; }
        [XmlElement("SubMessage", IsNullable=true)]
        public List<XMLSubMessage> SubMessages { get; set; }
        /// <summary>
        /// A nested Trigger of the same type, so triggers can chain to any depth; with IsNullable
        /// an element marked xsi:nil reads as null.
        /// </summary>
        [XmlElement(ElementName = "Trigger", IsNullable = true)]
        public XMLTrigger Trigger { get; set; }
        /// <summary>
        /// Typed bool, so the serializer accepts true, false, 1 or 0 here, unlike the string enable
        /// flags.
        /// </summary>
        [XmlAttribute("partial")]
        public bool Partial { get; set; }
    }

    /// <summary>
    /// メッセージ情報
    /// </summary>
    public class XMLMessage
    {
        [XmlAttribute("value")]
        public string Value { get; set; }
        [XmlAttribute("href")]
        public string Href { get; set; }
    }

    /// <summary>
    /// サブメッセージ情報
    /// </summary>
    public class XMLSubMessage
    {
        [XmlAttribute("value")]
        public string Value { get; set; }
        [XmlAttribute("href")]
        public string Href { get; set; }
    }

    /// <summary>
    /// AppIcon情報
    /// </summary>
    public class XMLAppIcon
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("path")]
        public string Path { get; set; }

    }

    /// <summary>
    /// ユーザ設定情報
    /// </summary>
    public class XMLUserSetting
    {
        /// <summary>
        /// UserXMLParser copies only the first UserSetting element into its result, while
        /// UpdateXMLConfig writes to every UserSetting element.
        /// </summary>
        [XmlAttribute("count")]
        public int Count { get; set; }
        [XmlAttribute("adviceEnabled")]
        public string AdviceEnabled { get; set; }

        [XmlAttribute("tutorialAnimation")]
        public string TutorialAnimation { get; set; }
        [XmlAttribute("tutorialSettings")]
        public string TutorialSettings { get; set; }

        [XmlAttribute("notificationShowTime")]
        public int NotificationShowTime { get; set; }
        [XmlAttribute("notificationWindowSize")]
        public string NotificationWindowSize { get; set; }
        [XmlAttribute("notificationCornerPosition")]
        public string NotificationCornerPosition { get; set; }

        [XmlAttribute("authCode")]
        public string AuthCode { get; set; }
        [XmlAttribute("lastAuthDate")]
        public string LastAuthDate { get; set; }
        [XmlAttribute("computerId")]
        public string ComputerId { get; set; }
        [XmlAttribute("trial")]
        public string Trial { get; set; }

        [XmlAttribute("voiceEnabled")]
        public string VoiceEnabled { get; set; }
        /// <summary>
        /// Typed double and read in the serializer's culture-invariant number format, so a decimal
        /// point is required whatever the system locale.
        /// </summary>
        [XmlAttribute("voiceScore")]
        public double VoiceScore { get; set; }
    }

    /// <summary>
    /// 音声コマンド情報
    /// </summary>
    public class XMLVoiceCommand
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("display")]
        public string Display { get; set; }
        [XmlAttribute("description")]
        public string Description { get; set; }
        [XmlAttribute("sendKey1")]
        public string SendKey1 { get; set; }
        [XmlAttribute("sendKey2")]
        public string SendKey2 { get; set; }
        [XmlAttribute("sendKey3")]
        public string SendKey3 { get; set; }
        [XmlAttribute("sendKey4")]
        public string SendKey4 { get; set; }
        [XmlAttribute("sendKey5")]
        public string SendKey5 { get; set; }
        [XmlAttribute("adviceNumber")]
        public string AdviceNumber { get; set; }
        /// <summary>
        /// Parsed with int.Parse and compared to 1; non-integer text, including true, makes
        /// MapValidVoiceCommands throw and discard every app.
        /// </summary>
        [XmlAttribute("enable")]
        public string Enabled { get; set; }
    }

    /// <summary>
    /// Officeアプリ
    /// </summary>
    public enum OfficeApps
    {
        /// <summary>
        /// Values start at 1, so default(OfficeApps), which is 0, names no member.
        /// </summary>
        Word = 1,
        Excel = 2,
        PowerPoint = 3,
        OneNote = 4,
        Outlook = 5,
        Publisher = 6,
        Access = 7,
    }

    #endregion
}
