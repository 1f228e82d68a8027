using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Microsoft.CSharp;
using Xunit;

namespace LanroVio.Tests
{
    public class FenveVexTests
    {
        /// <summary>
        /// Compiles a small LanroVio.exe that writes its working folder and arguments into
        /// started.txt beside itself, so a test can see that it was started.
        /// </summary>
        internal static void WriteProbeExe(string path)
        {
            // The probe writes its own working folder as well as its arguments, so the test can
            // check where the launcher started it, not only that it ran.
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = path },
                "class P { static void Main(string[] a) { System.IO.File.WriteAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, \"started.txt\"), System.Environment.CurrentDirectory + \"|\" + string.Join(\" \", a)); } }");
            Assert.False(result.Errors.HasErrors);
        }

        /// <summary>
        /// Polls every 100 ms for up to 30 seconds, then fails with the path as its message; the
        /// started program may still be running after the launcher has exited.
        /// </summary>
        internal static void WaitFor(string file)
        {
            var watch = Stopwatch.StartNew();
            while (!File.Exists(file) && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.True(File.Exists(file), file);
        }

        [Fact]
        public void CopiesTheProgramFolderIntoApplicationDataAndStartsIt()
        {
            var root = TestFiles.NewFolder();
            // The non-ASCII folder name makes the copy work through a path outside ASCII.
            var source = Directory.CreateDirectory(Path.Combine(root, "LanroVio-消さないでください")).FullName;
            WriteProbeExe(Path.Combine(source, "LanroVio.exe"));
            File.WriteAllText(Path.Combine(source, "UserConfig.xml"), "<Configuration />");
            Directory.CreateDirectory(Path.Combine(source, "Resources"));
            File.WriteAllText(Path.Combine(source, "Resources", "a.txt"), "a");
            var home = Directory.CreateDirectory(Path.Combine(root, "home")).FullName;
            var dest = Path.Combine(home, ".config", "LanroVio");
            Directory.CreateDirectory(dest);
            // This file already sits in the destination, and the last assertion expects the copy
            // to have removed it.
            File.WriteAllText(Path.Combine(dest, "old.txt"), "old");

            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenveVex.exe") + "\"")
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // HOME and XDG_CONFIG_HOME point into the test folder, so the copy lands in dest and
            // not in the real user profile.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            using (var process = Process.Start(start))
            {
                // Output is read before waiting for exit and is shown as the message if the exit
                // code is not 0.
                var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output);
            }

            WaitFor(Path.Combine(dest, "started.txt"));
            // The probe's working folder must be dest itself, followed by the separator.
            Assert.StartsWith(dest + "|", File.ReadAllText(Path.Combine(dest, "started.txt")));
            Assert.Equal("a", File.ReadAllText(Path.Combine(dest, "Resources", "a.txt")));
            Assert.True(File.Exists(Path.Combine(dest, "UserConfig.xml")));
            Assert.False(File.Exists(Path.Combine(dest, "old.txt")));
        }
    }
}
