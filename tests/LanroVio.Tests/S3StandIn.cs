using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace LanroVio.Tests
{
    /// <summary>
    /// Runs the S3 stand-in (stubs/S3Server) on 127.0.0.1 and points the AWS SDK at it through
    /// AWS_ENDPOINT_URL_S3. Objects live under Folder/bucket/key.
    /// </summary>
    public sealed class S3StandIn : IDisposable
    {
        private Process _server;
        private readonly int _port;

        public string Folder { get; } = TestFiles.NewFolder();

        public S3StandIn()
        {
            // Port 0 lets the system choose a free port. It is released at once so the server can
            // bind that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:" + _port);
            // One attempt: the SDK's retries would make a test of the stand-in being down slow.
            Environment.SetEnvironmentVariable("AWS_RETRY_MODE", "standard");
            Environment.SetEnvironmentVariable("AWS_MAX_ATTEMPTS", "1");
            Start();
        }

        public void Start()
        {
            _server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "S3Server.exe")}\" \"{Folder}\" {_port}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its line, which comes after its listener has started,
            // so requests sent after Start returns find it ready.
            _server.StandardOutput.ReadLine();
        }

        public void Stop()
        {
            _server.Kill();
            _server.WaitForExit();
        }

        public string Put(string bucket, string key, byte[] data)
        {
            // This is the same path the server reads for GET /bucket/key, so tests can put objects
            // in place without HTTP.
            var path = Path.Combine(Folder, bucket, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return path;
        }

        public void Dispose()
        {
            if (!_server.HasExited)
            {
                Stop();
            }
        }
    }
}
