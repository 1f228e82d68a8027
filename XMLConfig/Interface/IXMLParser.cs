/*
 * Contract implemented by the config parsers: open a configuration file by path, and close it.
 */
namespace XMLConfig.Interface
{
    /// <summary>
    /// XMLファイルパーサークラスのインターフェイス
    /// </summary>
    public interface IXMLParser
    {
        void OpenXMLConfig(string configFile);
        void CloseXMLConfig();
    }
}
