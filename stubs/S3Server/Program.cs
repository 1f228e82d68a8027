// Stand-in for Amazon S3, which cannot be reached from these machines. An HTTP server on 127.0.0.1
// that keeps objects as files under a folder, path-style (/bucket/key): GET returns an object
// (404 when there is none), PUT stores one. The SDK sends PUT bodies aws-chunked; the decoded
// bytes are stored. Start: S3Server.exe <folder> <port>; the AWS SDK reaches it when
// AWS_ENDPOINT_URL_S3 is http://127.0.0.1:<port>.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace S3Server
{
    class Program
    {
        static void Main(string[] args)
        {
            var root = Path.GetFullPath(args[0]);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{args[1]}/");
            listener.Start();
            Console.WriteLine("listening");
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(root, context.Request, context.Response);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// No request is checked for credentials or a signature, unlike S3, which rejects unsigned
        /// or wrongly signed requests.
        /// </summary>
        static void Handle(string root, HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(request.Url.AbsolutePath.TrimStart('/'))));
            if (!path.StartsWith(root + Path.DirectorySeparatorChar))
            {
                response.StatusCode = 400;
                return;
            }

            if (request.HttpMethod == "PUT")
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                if ((request.Headers["x-amz-content-sha256"] ?? "").StartsWith("STREAMING-") || (request.Headers["Content-Encoding"] ?? "").Contains("aws-chunked"))
                {
                    body = DecodeAwsChunked(body);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, body);
                response.AddHeader("ETag", ETag(body));
                return;
            }

            // Any method other than PUT, DELETE included, is handled here as a read: headers only
            // unless it is GET, and nothing is removed. S3 deletes the object on DELETE.
            if (!File.Exists(path))
            {
                var error = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>NoSuchKey</Code><Message>The specified key does not exist.</Message></Error>");
                response.StatusCode = 404;
                response.ContentType = "application/xml";
                response.OutputStream.Write(error, 0, error.Length);
                return;
            }
            var data = File.ReadAllBytes(path);
            response.ContentType = "application/octet-stream";
            response.AddHeader("ETag", ETag(data));
            response.AddHeader("Last-Modified", File.GetLastWriteTimeUtc(path).ToString("R"));
            response.ContentLength64 = data.Length;
            if (request.HttpMethod == "GET")
            {
                response.OutputStream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// aws-chunked: "hex-size;chunk-signature=...\r\n", the bytes, "\r\n", until a chunk of
        /// size 0 (trailers after it are dropped).
        /// </summary>
        static byte[] DecodeAwsChunked(byte[] body)
        {
            var decoded = new MemoryStream();
            var position = 0;
            while (true)
            {
                var lineEnd = IndexOfCrLf(body, position);
                var header = Encoding.ASCII.GetString(body, position, lineEnd - position);
                // The chunk-signature after the size is ignored, whereas S3 checks each chunk's
                // signature.
                var size = Convert.ToInt32(header.Split(';')[0].Trim(), 16);
                position = lineEnd + 2;
                if (size == 0)
                {
                    return decoded.ToArray();
                }
                decoded.Write(body, position, size);
                position += size + 2;
            }
        }

        static int IndexOfCrLf(byte[] data, int start)
        {
            for (var i = start; i < data.Length - 1; i++)
            {
                if (data[i] == '\r' && data[i + 1] == '\n')
                {
                    return i;
                }
            }
            throw new InvalidDataException("aws-chunked body without a line end");
        }

        static string ETag(byte[] data)
        {
            using (var md5 = MD5.Create())
            {
                return "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"";
            }
        }
    }
}
