/*
 * Keeps the application and its Config.xml in step with copies held in an Amazon S3 bucket.
 * Execute runs the program update: it makes sure .\Update and a local version.txt exist, compares
 * the running assembly version with either the S3 version file (normal mode) or the locally edited
 * version.txt (dev mode), then downloads a zip, extracts it into a numbered DL- folder, moves its
 * files over the working directory keeping replaced files as .old, deletes the folder and
 * relaunches LanroVio.exe with /literaup and the current process id. CleanStartUp in that new
 * process waits for the old one and deletes the .old files. ExecuteConfig follows the same
 * compare, download and copy path for Config.xml without restarting. The S3 keys depend on
 * _auth.AuthDev and, for packages, on whether the process is 64-bit.
 */
using System;
using System.IO;
using System.Linq;
using Amazon;
using Amazon.Runtime;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Logger.Interface;
using SyleLio;
using SyleLio.Interface;
using XMLConfig;
using XMLConfig.Model;
using System.Net;

namespace LanroVio
{
    internal class BelrorixUpdater
    {
       
        /// <summary>
        /// Shared parser instance; DicVersion reopens Config.xml through it on every read, so its
        /// loaded state is replaced each time.
        /// </summary>
        XMLParser parser = XMLParser.GetInstance;
        /// <summary>
        /// Reads the local config version fresh on every access from Config.xml in the working
        /// directory, so a file copied in by MoveConfigXML is seen on the next read. It returns the
        /// ConfigVersion of the first Version entry, or an empty string when the document has none.
        /// </summary>
        private string DicVersion
        {
            get
            {
                string _version = "";
                parser.OpenXMLConfig("Config.xml");
                XMLDoc _xml = parser.XMLConfigs;
                if (_xml.Version.Any())
                {
                    _version = _xml.Version[0].ConfigVersion;
                }
                return _version;
            }
        }

        // Interface for log out & get authentication status.
        private static readonly ILitLogger _logger = Logger.LitLogger.GetInstance;
        /// <summary>
        /// AuthDev on this object picks the dev-package and dev-config keys. It also decides
        /// whether versions are compared with local request files or with S3.
        /// </summary>
        private static readonly IAppAuthentication _auth = AppAuthentication.GetInstance;

        // path for Update files
        private static string UpdateDirectory = ".\\Update";
        /// <summary>
        /// All update paths are relative to the current working directory, so this resolves to
        /// .\Update\version.txt there. In dev mode this file holds the requested version, and it is
        /// seeded with the running version when missing.
        /// </summary>
        private static string RequestVersionText = $"{UpdateDirectory}\\version.txt";
        /// <summary>
        /// Dev-mode request file for the config version, seeded from DicVersion when missing.
        /// </summary>
        private static string RequestConfigVersionText = $"{UpdateDirectory}\\configVersion.txt";
        /// <summary>
        /// Download target for the program zip. UpdatePackage clears it before downloading and
        /// ExtractPackageFile reads it.
        /// </summary>
        private static string PackageFile = $"{UpdateDirectory}\\package.zip";
        /// <summary>
        /// Downloaded copy of the config. MoveConfigXML copies it over the working-directory
        /// Config.xml and leaves this file in place.
        /// </summary>
        private static string ConfigFile = $"{UpdateDirectory}\\Config.xml";

        // AWS S3 info
        private static string AccessKey = "<AWS_ACCESS_KEY_ID>";
        /// <summary>
        /// The access and secret key pair is passed to every AmazonS3Client that DownloadS3Object
        /// and GetS3Object create.
        /// </summary>
        private static string SecretKey = "<AWS_SECRET_ACCESS_KEY>";
        /// <summary>
        /// Bucket name passed as awsBucketName to every download and read in this class.
        /// </summary>
        private static string S3BacketName = "<S3_ACCESS_POINT_ARN>";
        /// <summary>
        /// Region set on every client config, together with the fixed ServiceURL.
        /// </summary>
        private static readonly RegionEndpoint BucketRegion = RegionEndpoint.APNortheast1;

        // path in S3
        private string S3VersionTxtKeyName()
        {
            // Normal mode uses package/ for a 64-bit process and package32/ for a 32-bit one,
            // while dev mode uses dev-package/ for both. IsOnline and GetOnlineVersion read this
            // key.
            if (Environment.Is64BitProcess)
            {
                if (_auth.AuthDev == false)
                {
                    return "package/version.txt";
                }
                else
                {
                    return "dev-package/version.txt";
                }
            }
            else
            {
                if (_auth.AuthDev == false)
                {
                    return "package32/version.txt";
                }
                else
                {
                    return "dev-package/version.txt";
                }
            }
        }

        /// <summary>
        /// Normal mode reads config/configVersion.txt and dev mode dev-config/version.txt.
        /// GetOnlineConfigVersion is the only shown reader of this key.
        /// </summary>
        private string S3ConfigVersionTxtKeyName()
        {
            if (_auth.AuthDev == false)
            {
                return "config/configVersion.txt";
            }
            else
            {
                return "dev-config/version.txt";
            }
        }

        private string S3PackageKeyName(string version="")
        {
            if (Environment.Is64BitProcess)
            {
                if (_auth.AuthDev == false)
                {
                    return $"package/package{version}.zip";
                }
                else
                {
                    return $"dev-package/package{version}.zip";
                }
            }
            else
            {
                if (_auth.AuthDev == false)
                {
                    return $"package32/package{version}.zip";
                }
                else
                {
                    return $"dev-package/package{version}.zip";
                }
            }
        }

        /// <summary>
        /// Inserts the version before .xml. For example, an empty version gives config/Config.xml,
        /// and dev with 5 gives dev-config/Config5.xml.
        /// </summary>
        private string S3ConfigKeyName(string version = "")
        {
            if (_auth.AuthDev == false)
            {
                return $"config/Config{version}.xml";
            }
            else
            {
                return $"dev-config/Config{version}.xml";
            }
        }


        /// <summary>
        /// Clean up '*.old' files when reboot normally.
        /// </summary>
        public void CleanStartUp()
        {
            // Cleanup runs only when /literaup appears in the command line in any letter case, as
            // StartNewApp passes it. The old process id is read from argument index 2, after the
            // program path and the flag. A missing or non-numeric id throws into the outer catch,
            // so nothing is deleted in that case.
            if (Environment.CommandLine.IndexOf("/literaup", StringComparison.CurrentCultureIgnoreCase) != -1)
            {
                try
                {
                    var pid = Convert.ToInt32(Environment.GetCommandLineArgs()[2]);
                    try
                    {
                        // Waits at most ten seconds for the previous instance. If that process has
                        // already gone, GetProcessById throws and the inner catch skips the wait.
                        // Cleanup goes ahead after the wait whether or not the process ended.
                        var process = System.Diagnostics.Process.GetProcessById(pid);
                        process.WaitForExit(10000);
                        _logger.AddToDebugLogFile($"pid = {pid} Exit");
                    }
                    catch
                    {
                        //wait...
                    }
                    // file clean-up.
                    var files = System.IO.Directory.GetFiles(".\\\\", "*.old", System.IO.SearchOption.AllDirectories);
                    // Deletes every *.old file under the working directory, including subfolders;
                    // these are the originals MoveFiles renamed during the previous update. One
                    // failing delete, for example on a locked file, throws into the outer catch
                    // and leaves the remaining files for a later start.
                    foreach (var file in files)
                    {
                        System.IO.File.Delete(file);
                    }
                }
                catch (Exception exc)
                {
                    _logger.AddToDebugLogFile("CleanStartUp Exception: " + exc.Message + " -> " + exc.StackTrace);
                }
            }
        }

        /// <summary>
        /// Returns true when the package was downloaded, extracted, moved and its DL- folder
        /// deleted, and then calls StartNewApp. StartNewApp logs its own failures, so a failed
        /// launch still leaves the result true. An exception escaping the stages is logged and the
        /// result stays false.
        /// </summary>
        public bool Execute()
        {
            bool _update = false;
            try
            {
                _logger.AddToDebugLogFile("Updater Execute");
                // Must run before the comparison so that in dev mode GetRequestVersion finds
                // version.txt. On a fresh install that file holds the running version, so no
                // update is found.
                InitializeFileAndDirectory();
                _update = CompareFileVersion();
                if (_update)
                {
                    StartNewApp();
                }
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("Updater Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
            _logger.AddToDebugLogFile($"bUpdate = {_update}");
            return _update;
        }

        /// <summary>
        /// Config update counterpart of Execute. The outcome is only logged, not returned, and no
        /// restart follows; a new Config.xml is picked up by the next DicVersion read.
        /// </summary>
        public void ExecuteConfig()
        {
            bool _update = false;
            try
            {
                _logger.AddToDebugLogFile("Updater ExecuteConfig");
                InitializeConfigFileAndDirectory();
                _update = CompareConfigFileVersion();
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("Updater ExecuteConfig Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
            _logger.AddToDebugLogFile($"bUpdateConfig = {_update}");
        }

        /// <summary>
        /// initialize file & directory..
        /// </summary>
        private void InitializeFileAndDirectory()
        {
            try
            {
                // Errors in this method are logged and swallowed. If creation fails, later reads
                // of version.txt fall back to an empty string, which counts as no difference.
                if (!Directory.Exists(UpdateDirectory))
                {
                    _logger.AddToDebugLogFile("Passed UpdateDirectory is created");
                    Directory.CreateDirectory(UpdateDirectory);
                }
                if (!System.IO.File.Exists(RequestVersionText))
                {
                    using (StreamWriter sw = System.IO.File.CreateText(RequestVersionText))
                    {
                        _logger.AddToDebugLogFile("Passed Creating local version.txt file...");
                        var txtVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        sw.WriteLine(txtVersion);
                        sw.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("Exception error (InitializeFileAndDirectory) :" + exc.Message);
            }
        }

        /// <summary>
        /// initialize file & directory..
        /// </summary>
        private void InitializeConfigFileAndDirectory()
        {
            try
            {
                if (!Directory.Exists(UpdateDirectory))
                {
                    _logger.AddToDebugLogFile("Passed UpdateDirectory is created");
                    Directory.CreateDirectory(UpdateDirectory);
                }
                // Seeded with DicVersion. If Config.xml has no Version entry, the file holds only
                // a line break, which GetRequestConfigVersion strips to an empty string, and that
                // means no difference.
                if (!System.IO.File.Exists(RequestConfigVersionText))
                {
                    using (StreamWriter sw = System.IO.File.CreateText(RequestConfigVersionText))
                    {
                        _logger.AddToDebugLogFile("Passed Creating local configVersion.txt file...");
                        sw.WriteLine(DicVersion);
                        sw.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("Exception error (InitializeConfigFileAndDirectory) :" + exc.Message);
            }
        }

        /// <summary>
        /// check online status.
        /// if S3 return StatusCode is OK, then online.
        /// if S3 return is timeout or exception error, then offline.
        /// </summary>
        /// <returns></returns>
        public bool IsOnline()
        {
            // The bucket counts as reachable when reading the version-file key returns HTTP 200.
            // When GetS3Object fails it returns null, and reading HttpStatusCode on null throws
            // into the catch below, giving false.
            try
            {
                using (Amazon.S3.Model.GetObjectResponse _resMetadata = GetS3Object(S3BacketName, S3VersionTxtKeyName()))
                {
                    // Parsing the status into HttpStatusCode serves only the log line; the
                    // decision below compares the response value directly.
                    if (Enum.TryParse(_resMetadata.HttpStatusCode.ToString(), out HttpStatusCode _stsCode))
                    {
                        _logger.AddToDebugLogFile($"OnlineCheck HttpStatusCode:{_stsCode}");
                    }
                    if (_resMetadata.HttpStatusCode == HttpStatusCode.OK)
                    
                    {
                        return true;
                    }
                    else
                    {
                        _resMetadata.Dispose();
                        return false;
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("OnlineCheck Exception: " + exc.Message + " -> " + exc.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// for update notification 
        /// </summary>
        /// <returns></returns>
        public bool IsUpdateNotification()
        {
            // まずDic配信サーバーと接続可能かチェック
            if (IsOnline() == false) { return false; }
            // Seeds .\Update\version.txt before the comparison so a dev-mode check has a request
            // file to read. Nothing is downloaded here; this is the same check CompareFileVersion
            // makes.
            InitializeFileAndDirectory();
            // Dicのバージョン(本番&開発)が違うかどうかチェック
            if (IsVersionDifference() == false) { return false; }
            return true;
        }

        /// <summary>
        /// check version difference.
        /// if version differ, then true.
        /// </summary>
        /// <returns></returns>
        public bool IsVersionDifference()
        {
            bool _isDifference = false;
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Dev mode compares with the local Update\version.txt, normal mode with the S3 version
            // file for this process's bitness.
            if (_auth.AuthDev)
            {
                var rVersion = GetRequestVersion();
                if (rVersion != "")
                {
                    _logger.AddToDebugLogFile("UpdateCheck LocalVersion:" + version + " RequestVersion:" + rVersion);
                    _isDifference = !string.Equals(version, rVersion);
                }
                else
                {
                    _isDifference = false;
                }
            }
            else
            {
                var sVersion = GetOnlineVersion();
                if (sVersion != "")
                {
                    _logger.AddToDebugLogFile("UpdateCheck LocalVersion:" + version + " OnlineVersion:" + sVersion);
                    _isDifference = !string.Equals(version, sVersion);
                }
                else
                {
                    _isDifference = false;
                }
            }
            return _isDifference;
        }

        /// <summary>
        /// check configVersion difference.
        /// if configVersion differ, then true.
        /// </summary>
        /// <returns></returns>
        public bool IsConfigVersionDifference()
        {
            bool _isDifference = false;
            // DicVersion reopens Config.xml here, so the comparison uses the file currently on
            // disk.
            var configVersion = DicVersion;

            // Same split as IsVersionDifference: dev mode reads configVersion.txt locally, normal
            // mode reads the S3 config version file. An empty result means no difference.
            if (_auth.AuthDev)
            {
                var rVersion = GetRequestConfigVersion();
                if (rVersion != "")
                {
                    _logger.AddToDebugLogFile("ConfigUpdateCheck LocalVersion:" + configVersion + " RequestVersion:" + rVersion);
                    _isDifference = !string.Equals(configVersion, rVersion);
                }
                else
                {
                    _isDifference = false;
                }
            }
            else
            {
                var sVersion = GetOnlineConfigVersion();
                if (sVersion != "")
                {
                    _logger.AddToDebugLogFile("ConfigUpdateCheck LocalVersion:" + configVersion + " OnlineVersion:" + sVersion);
                    _isDifference = !string.Equals(configVersion, sVersion);
                }
                else
                {
                    _isDifference = false;
                }
            }
            return _isDifference;
        }

        /// <summary>
        /// if bUpdate true, then Update all file.
        /// </summary>
        /// <returns></returns>
        private bool CompareFileVersion()
        {
            // Each stage runs only if the previous one returned true. For example, a successful
            // download followed by a failed extraction returns false, leaves package.zip in place
            // and triggers no restart. A failure in MoveFiles skips DeleteDLFolder, so the DL-
            // folder stays.
            bool bUpdate = false;
            if (IsVersionDifference())
            {
                bUpdate = UpdatePackage();
                if (bUpdate)
                {
                    bUpdate = ExtractPackageFile();
                }
                if (bUpdate)
                {
                    bUpdate = MoveFiles();
                }
                if (bUpdate)
                {
                    bUpdate = DeleteDLFolder();
                }
            }
            return bUpdate;
        }

        /// <summary>
        /// if bUpdate true, then Update Config.xml.
        /// </summary>
        /// <returns></returns>
        private bool CompareConfigFileVersion()
        {
            // The copy runs only after a successful download, so a failed download leaves the
            // working-directory Config.xml unchanged.
            bool bUpdate = false;
            if (IsConfigVersionDifference())
            {
                bUpdate = UpdateConfig();
                if (bUpdate)
                {
                    bUpdate = MoveConfigXML();
                }
            }
            return bUpdate;
        }

        /// <summary>
        /// Get OnlineVersion from S3.
        /// S3 Key : package/version.txt
        /// </summary>
        /// <returns></returns>
        private string GetOnlineVersion()
        {
            try
            {
                string onlineVersion;
                // A null response from GetS3Object throws when ResponseStream is read, and the
                // catch then returns an empty string.
                using (StreamReader sr = new StreamReader(this.GetS3Object(S3BacketName, S3VersionTxtKeyName()).ResponseStream))
                {
                    onlineVersion = Regex.Replace(sr.ReadToEnd(), @"\t|\n|\r", "");
                    sr.Close();
                }
                return onlineVersion;
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("GetOnlineVersion Exception: " + exc.Message + " -> " + exc.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Get configVersion from S3.
        /// S3 Key : config/configVersion.txt
        /// </summary>
        /// <returns></returns>
        private string GetOnlineConfigVersion()
        {
            try
            {
                string onlineVersion;
                // Same read and trimming as GetOnlineVersion, using the config version key.
                using (StreamReader sr = new StreamReader(this.GetS3Object(S3BacketName, S3ConfigVersionTxtKeyName()).ResponseStream))
                {
                    onlineVersion = Regex.Replace(sr.ReadToEnd(), @"\t|\n|\r", "");
                    sr.Close();
                }
                return onlineVersion;
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("GetOnlineConfigVersion Exception: " + exc.Message + " -> " + exc.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Get requested develop version. 
        /// For dev use.
        /// </summary>
        /// <returns></returns>
        private string GetRequestVersion()
        {
            try
            {
                // Any read failure, such as a missing file, yields an empty string, which
                // IsVersionDifference treats as no difference. The same trimmed value becomes part
                // of the dev package key.
                return Regex.Replace(System.IO.File.ReadAllText(RequestVersionText), @"\t|\n|\r", "");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Get requested develop configVersion. 
        /// For dev use.
        /// </summary>
        /// <returns></returns>
        private string GetRequestConfigVersion()
        {
            try
            {
                // Same as GetRequestVersion, for configVersion.txt. Its value becomes part of the
                // dev config key.
                return Regex.Replace(System.IO.File.ReadAllText(RequestConfigVersionText), @"\t|\n|\r", "");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// for package file update.
        /// This file contains all Contents.
        /// </summary>
        /// <returns></returns>
        private bool UpdatePackage()
        {
            bool bUpdate = false;
            try
            {
                // Removes a leftover zip so the download starts with no file at the target. A
                // failed delete is only logged, and the download still runs.
                if (File.Exists(PackageFile))
                {
                    File.Delete(PackageFile);
                }
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("PackageFile Delete Exception: " + exc.Message + " -> " + exc.StackTrace);
            }

            // Dev mode downloads the zip named after the requested version; normal mode downloads
            // the unversioned latest zip.
            if (_auth.AuthDev)
            {
                bUpdate = DownloadDevelopPackageZip(PackageFile);
                _logger.AddToDebugLogFile("Passed UpdatePackage");
            }
            else
            {
                bUpdate = DownloadLatestPackageZip(PackageFile);
                _logger.AddToDebugLogFile("Passed UpdatePackage");
            }

            return bUpdate;
        }

        /// <summary>
        /// for XMLfileConfig.xml update.
        /// </summary>
        /// <returns></returns>
        private bool UpdateConfig()
        {
            bool bUpdate = false;
            try
            {
                // Same clearing step as UpdatePackage, for the downloaded Config.xml.
                if (File.Exists(ConfigFile))
                {
                    File.Delete(ConfigFile);
                }
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("ConfigFile Delete Exception: " + exc.Message + " -> " + exc.StackTrace);
            }

            if (_auth.AuthDev)
            {
                bUpdate = DownloadDevelopConfigXML(ConfigFile);
                _logger.AddToDebugLogFile("Passed UpdateConfig");
            }
            else
            {
                bUpdate = DownloadLatestConfigXML(ConfigFile);
                _logger.AddToDebugLogFile("Passed UpdateConfig");
            }

            return bUpdate;
        }

        /// <summary>
        /// Get LatestPackage(zip) from S3
        /// </summary>
        /// <returns></returns>
        private bool DownloadLatestPackageZip(string packageFilePath)
        {
            // Normal mode uses the unversioned key, e.g. package/package.zip on a 64-bit process.
            // The download result passes through unchanged, with a log line for each outcome.
            bool _res = this.DownloadS3Object(S3BacketName, S3PackageKeyName(), packageFilePath);
            if (_res)
            {
                _logger.AddToDebugLogFile("Passed File DownloadLatestPackageZip");
                return _res;
            }
            else
            {
                _logger.AddToDebugLogFile("DownloadLatestPackageZip Exception");
                return _res;
            }

        }

        /// <summary>
        /// Get LatestConfigXML from S3
        /// </summary>
        /// <returns></returns>
        private bool DownloadLatestConfigXML(string configFilePath)
        {
            // Uses the unversioned key config/Config.xml.
            bool _res = this.DownloadS3Object(S3BacketName, S3ConfigKeyName(), configFilePath);
            if (_res)
            {
                _logger.AddToDebugLogFile("Passed File DownloadLatestConfigXML");
                return _res;
            }
            else
            {
                _logger.AddToDebugLogFile("DownloadLatestConfigXML Exception");
                return _res;
            }

        }

        /// <summary>
        /// Get DevelopPackage(zip) from S3
        /// </summary>
        /// <returns></returns>
        private bool DownloadDevelopPackageZip(string packageFilePath)
        {
            var reqVersion = GetRequestVersion();
            bool _res = this.DownloadS3Object(S3BacketName, S3PackageKeyName(reqVersion), packageFilePath);
            if (_res)
            {
                _logger.AddToDebugLogFile("Passed File DownloadDevelopPackageZip");
                return _res;
            }
            else
            {
                _logger.AddToDebugLogFile("DownloadDevelopPackageZip Exception");
                return _res;
            }

        }

        /// <summary>
        /// Get DevelopConfigXML from S3
        /// </summary>
        /// <returns></returns>
        private bool DownloadDevelopConfigXML(string configFilePath)
        {
            // Builds the key from configVersion.txt, e.g. a file holding 5 gives
            // dev-config/Config5.xml.
            var reqVersion = GetRequestConfigVersion();
            bool _res = this.DownloadS3Object(S3BacketName, S3ConfigKeyName(reqVersion), configFilePath);
            if (_res)
            {
                _logger.AddToDebugLogFile("Passed File DownloadDevelopConfigXML");
                return _res;
            }
            else
            {
                _logger.AddToDebugLogFile("DownloadDevelopConfigXML Exception");
                return _res;
            }

        }

        /// <summary>
        /// Extract package zip file to DL- folder.
        /// </summary>
        private bool ExtractPackageFile()
        {
            bool bRes = false;
            // Extracts into a new DL- folder numbered one above the current count, e.g. DL-1 when
            // none exist, or DL-2 when a DL-1 is left from an earlier failed run.
            string extPath = $"{UpdateDirectory}\\{GetDirectoryName(true)}";
            try
            {
                if (!Directory.Exists(extPath))
                {
                    Directory.CreateDirectory(extPath);
                }
                // The base gets a trailing separator so the prefix check below does not accept a
                // sibling folder; for example, a DL-10 path does not start with DL-1 plus a
                // separator.
                var basePath = Path.GetFullPath(extPath);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(PackageFile))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {

                        // Each entry path is resolved against the folder. An entry that lands
                        // outside it, such as ..\x.dll, throws and makes the method return false.
                        // Entries extracted before that one stay on disk.
                        var filePath = Path.GetFullPath(Path.Combine(extPath, entry.FullName));
                        if (!filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException("Entry is outside the extraction directory: " + entry.FullName);
                        }
                        var folderPath = Path.GetDirectoryName(filePath);

                        if (!Directory.Exists(folderPath))
                        {
                            Directory.CreateDirectory(folderPath);
                        }

                        // Overwrite is on, so a name repeated in the zip replaces the copy
                        // extracted earlier.
                        entry.ExtractToFile(filePath, true);
                    }
                }
                _logger.AddToDebugLogFile("Passed ExtractPackageFile");
                bRes = true;
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("ExtractPackageFile Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// Get DL-{number}. 
        /// if number = 1, then DL-1.
        /// if number = 2 or higher, then DL-2, DL-3 ....
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private string GetDirectoryName(bool status)
        {
            // Counts subdirectories of .\Update whose last four characters begin with DL-;
            // .\Update\DL-1 matches because the three characters starting at Length-4 are DL-.
            // With status true it returns count+1 for a new folder, and with false it returns
            // count. After extracting into DL-1, the count is 1, so both calls name DL-1.
            var existedDirs = Directory.GetDirectories(UpdateDirectory);
            int num = 0;
            foreach (var exist in existedDirs)
            {
                if (string.Equals(exist.Substring(exist.Length - 4, 3), "DL-"))
                {
                    num++;
                }
            }

            if (status)
            {
                num = num + 1;
            }

            return $"DL-{num}";
        }

        /// <summary>
        /// delete DL-{number}.
        /// </summary>
        /// <returns></returns>
        private bool DeleteDLFolder()
        {
            bool bRes = false;
            try
            {
                // Deletes, recursively, the folder GetDirectoryName(false) names, which is the one
                // just extracted and emptied by MoveFiles. The Passed line is logged even when the
                // delete failed.
                Directory.Delete($"{UpdateDirectory}\\{GetDirectoryName(false)}", true);
                bRes = true;
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("DeleteDLFolder Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
            _logger.AddToDebugLogFile("Passed DeleteDLFolder");
            return bRes;
        }

        /// <summary>
        /// Move all files & folders from DL-{number} folder to root directory.
        /// </summary>
        private bool MoveFiles()
        {
            bool bRes = true;
            // Resolves to the same folder ExtractPackageFile created, as long as no DL- folder was
            // added or removed in between.
            string DLPath = $"{UpdateDirectory}\\{GetDirectoryName(false)}";
            string filePath;
            string[] files = Directory.GetFiles(DLPath, "*", SearchOption.AllDirectories);
            foreach (string file in files) // the files which also in root dir must be replaced.
            {
                try
                {
                    // Cutting the folder prefix and its separator gives a path relative to the
                    // working directory, e.g. .\Update\DL-1\bin\a.dll becomes bin\a.dll.
                    filePath = file.Substring(DLPath.Length + 1);
                    if (File.Exists(filePath))
                    {
                        // An existing file is renamed to name.old instead of being overwritten,
                        // after any .old left from a previous update is removed. CleanStartUp
                        // deletes these files once the relaunched process starts.
                        File.Delete(filePath + ".old");
                        File.Move(filePath, filePath + ".old");
                    }
                    // A failure here, for example when the target subfolder does not exist, makes
                    // the result false. The loop still moves the remaining files, so the update
                    // can end partly applied, and the DL- folder is kept.
                    File.Move(file, filePath);
                    _logger.AddToDebugLogFile("File Move: " + filePath);
                }
                catch (Exception exc)
                {
                    bRes = false;
                    _logger.AddToDebugLogFile("MoveFiles Exception: " + exc.Message + " -> " + exc.StackTrace);
                }
            }
            return bRes;
        }


        /// <summary>
        /// Copy Config.xml file from Update folder to root directory.
        /// </summary>
        private bool MoveConfigXML()
        {
            bool bRes = true;
            string sourceFile = ConfigFile;
            string destFile = "Config.xml";
            try
            {
                // Overwrites the working-directory Config.xml. The downloaded copy in .\Update
                // stays and is deleted by the next UpdateConfig.
                System.IO.File.Copy(sourceFile, destFile, true);
                _logger.AddToDebugLogFile($"File Copy: Config.xml");
            }
            catch (Exception exc)
            {
                bRes = false;
                _logger.AddToDebugLogFile("MoveConfigXML Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// Start New LanroVio.
        /// </summary>
        private void StartNewApp()
        {
            try
            {
                // Passes /literaup and this process's id. CleanStartUp in the new instance reads
                // that id as the argument at index 2 and waits for this process to exit before
                // deleting the .old files.
                System.Diagnostics.Process.Start("LanroVio.exe", "/literaup " +
                    System.Diagnostics.Process.GetCurrentProcess().Id.ToString());

                _logger.AddToDebugLogFile("StartNewApp");
            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("StartNewApp Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
        }



        /// <summary>
        /// Creates a new client for each call from the fixed keys, ServiceURL and BucketRegion, and
        /// writes the object to localPath through TransferUtility. Both are disposed afterwards.
        /// Returns true only when Download returned without throwing; any failure is logged and
        /// gives false.
        /// </summary>
        public bool DownloadS3Object(string awsBucketName, string keyName, string localPath)
        {
            bool bRes = false;
            try
            {
                var config = new Amazon.S3.AmazonS3Config()
                {
                    ServiceURL = "https://s3.amazonaws.com",
                    RegionEndpoint = BucketRegion
                };
                using (var s3Client = new Amazon.S3.AmazonS3Client(AccessKey, SecretKey, config))
                using (var _xUtil = new Amazon.S3.Transfer.TransferUtility(s3Client))
                {
                    _xUtil.Download(localPath, awsBucketName, keyName);
                }
                _logger.AddToDebugLogFile($"DownloadS3Object Success.");
                bRes = true;

            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("DownloadS3Object Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
            return bRes;
        }

        /// <summary>
        /// Returns the raw response, whose ResponseStream the caller reads and disposes, or null
        /// after logging any failure. Callers turn that null into a failure when they dereference
        /// it inside their own try blocks.
        /// </summary>
        public Amazon.S3.Model.GetObjectResponse GetS3Object(string awsBucketName, string keyName)
        {
            Amazon.S3.Model.GetObjectResponse _objRes = null;
            try
            {
                var config = new Amazon.S3.AmazonS3Config()
                {
                    ServiceURL = "https://s3.amazonaws.com",
                    RegionEndpoint = BucketRegion
                };
                Amazon.S3.AmazonS3Client s3Client = new Amazon.S3.AmazonS3Client(AccessKey, SecretKey, config);

                var _req = new Amazon.S3.Model.GetObjectRequest
                {
                    BucketName = awsBucketName,
                    Key = keyName
                };

                _objRes = s3Client.GetObject(_req);
                _logger.AddToDebugLogFile($"GetS3Object Success.");

            }
            catch (Exception exc)
            {
                _logger.AddToDebugLogFile("GetS3Object Exception: " + exc.Message + " -> " + exc.StackTrace);
            }
            return _objRes;

        }

    }



}
