using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using Xunit;

namespace LanroVio.Tests
{
    public class BelrorixUpdaterTests : IClassFixture<S3StandIn>
    {
        const string Bucket = "<S3_ACCESS_POINT_ARN>";
        readonly S3StandIn _s3;

        public BelrorixUpdaterTests(S3StandIn s3)
        {
            _s3 = s3;
        }

        /// <summary>
        /// The updater is reached by reflection: Mono cannot read the friend assemblies of a WPF
        /// program whose WPF assemblies it does not have.
        /// </summary>
        static readonly Type Updater = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanroVio.exe")).GetType("LanroVio.BelrorixUpdater");

        /// <summary>
        /// Runs an updater method in a new working folder, as the program runs in its own folder.
        /// </summary>
        static object InFolder(string folder, string method)
        {
            var before = Environment.CurrentDirectory;
            // The working folder is process-wide. finally puts it back even when the invoked
            // method throws.
            Environment.CurrentDirectory = folder;
            try
            {
                // The true argument allows a non-public parameterless constructor, and the method
                // must take no arguments. An exception inside arrives wrapped in
                // TargetInvocationException.
                return Updater.GetMethod(method).Invoke(Activator.CreateInstance(Updater, true), null);
            }
            finally
            {
                Environment.CurrentDirectory = before;
            }
        }

        static byte[] Zip(string entryName, string text)
        {
            using (var buffer = new MemoryStream())
            {
                using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(archive.CreateEntry(entryName).Open()))
                {
                    writer.Write(text);
                }
                // This must run after the archive is disposed, because ZipArchive writes the zip's
                // central directory on dispose. Earlier, the bytes are not a readable zip.
                return buffer.ToArray();
            }
        }

        string ServeVersion(string version, byte[] package)
        {
            // The version is served with a trailing CRLF, so the updater must tolerate it when
            // comparing.
            _s3.Put(Bucket, "package/version.txt", Encoding.ASCII.GetBytes(version + "\r\n"));
            _s3.Put(Bucket, "package/package.zip", package);
            var folder = TestFiles.NewFolder();
            // The probe exe sits where the program would. The tests read its started.txt to see
            // whether it was started, and with what arguments.
            FenveVexTests.WriteProbeExe(Path.Combine(folder, "LanroVio.exe"));
            return folder;
        }

        [Fact]
        public void NewerVersionIsDownloadedUnpackedAndStarted()
        {
            var package = Zip("readme.txt", "new version");
            var folder = ServeVersion("9.9.9.9", package);

            Assert.True((bool)InFolder(folder, "IsUpdateNotification"));
            Assert.True((bool)InFolder(folder, "Execute"));

            // The download is kept in Update, and the DL-1 work folder is removed after a good
            // update.
            Assert.Equal(package, File.ReadAllBytes(Path.Combine(folder, "Update", "package.zip")));
            Assert.Equal("new version", File.ReadAllText(Path.Combine(folder, "readme.txt")));
            Assert.False(Directory.Exists(Path.Combine(folder, "Update", "DL-1")));
            FenveVexTests.WaitFor(Path.Combine(folder, "started.txt"));
            // The program is restarted in its own folder, with /literaup and the id of the process
            // that ran the update.
            Assert.Equal(folder + "|/literaup " + Process.GetCurrentProcess().Id, File.ReadAllText(Path.Combine(folder, "started.txt")));
        }

        [Fact]
        public void FileThatCannotBeMovedFailsTheUpdateAndKeepsTheDownload()
        {
            // The program folder has no "sub" folder, so the unpacked file cannot be moved there.
            var folder = ServeVersion("9.9.9.9", Zip("sub/readme.txt", "new version"));

            Assert.False((bool)InFolder(folder, "Execute"));

            // A failed move leaves the unpacked files in DL-1 and starts nothing.
            Assert.True(File.Exists(Path.Combine(folder, "Update", "DL-1", "sub", "readme.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "started.txt")));
        }

        [Fact]
        public void SameVersionOrUnreachableStandInDownloadsNothing()
        {
            // Serving the assembly's own version means no update is due.
            var version = Updater.Assembly.GetName().Version.ToString();
            var folder = ServeVersion(version, Zip("readme.txt", "same"));

            Assert.False((bool)InFolder(folder, "IsUpdateNotification"));
            Assert.False((bool)InFolder(folder, "Execute"));
            Assert.False(File.Exists(Path.Combine(folder, "Update", "package.zip")));

            folder = ServeVersion("9.9.9.9", Zip("readme.txt", "new"));
            // With S3StandIn stopped, both calls must answer false rather than throw. finally
            // restarts it for the other tests that share the fixture.
            _s3.Stop();
            try
            {
                Assert.False((bool)InFolder(folder, "IsUpdateNotification"));
                Assert.False((bool)InFolder(folder, "Execute"));
            }
            finally
            {
                _s3.Start();
            }
            Assert.False(File.Exists(Path.Combine(folder, "Update", "package.zip")));
            Assert.False(File.Exists(Path.Combine(folder, "started.txt")));
        }

        [Fact]
        public void ZipEntryOutsideTheExtractionFolderIsRefused()
        {
            // From Update/DL-1, ../../evil.txt would land in the program folder itself. The whole
            // update must fail, write nothing in or above that folder and start nothing.
            var folder = ServeVersion("9.9.9.9", Zip("../../evil.txt", "evil"));

            Assert.False((bool)InFolder(folder, "Execute"));

            Assert.False(File.Exists(Path.Combine(folder, "evil.txt")));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(folder), "evil.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "started.txt")));
        }

        [Fact]
        public void ConfigIsReplacedOnlyWhenTheServedVersionDiffers()
        {
            var served = Encoding.UTF8.GetBytes("served config");
            _s3.Put(Bucket, "config/Config.xml", served);
            var folder = TestFiles.NewFolder();
            var local = TestFiles.WriteEncrypted(Path.Combine(folder, "Config.xml"), TestFiles.ConfigXml);
            var localBytes = File.ReadAllBytes(local);

            // With 7 served the local file stays byte for byte, so the local config must count as
            // version 7.
            _s3.Put(Bucket, "config/configVersion.txt", Encoding.ASCII.GetBytes("7\n"));
            InFolder(folder, "ExecuteConfig");
            Assert.Equal(localBytes, File.ReadAllBytes(local));

            _s3.Put(Bucket, "config/configVersion.txt", Encoding.ASCII.GetBytes("8\n"));
            InFolder(folder, "ExecuteConfig");
            // The served bytes replace the file as they are, not encrypted like the local one.
            Assert.Equal(served, File.ReadAllBytes(local));
        }
    }
}
