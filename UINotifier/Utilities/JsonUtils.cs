/*
 * Serializes objects to indented JSON, reads JSON back through data contracts, and uploads a daily
 * report to S3. S3Upload turns a JsonS3Data into JSON and writes it to a local file named from the
 * user and the report date. It then sends that file under the daily-report/ key prefix and deletes
 * the local copy whether or not the upload succeeded.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Json;

namespace UINotifier.Utilities
{
    internal class JsonUtils
    {
        // AWS S3 Config
        private static string AccessKey = "YOUR_AWS_ACCESS_KEY";
        private static string SecretKey = "YOUR_AWS_SECRET_KEY";
        private static string BucketName = "YOUR_S3_ACCESS_POINT_ARN";
        private static readonly RegionEndpoint BucketRegion = RegionEndpoint.APNortheast1;
        /// <summary>
        /// Shared by every call: each upload disposes the previous client and creates a new one, so
        /// between calls only the client of the latest upload stays alive.
        /// </summary>
        private static IAmazonS3 s3Client;

        /// <summary>
        /// convert to object to json string
        /// </summary>
        public static string ToJson(object obj)
        {
            // System.Text.Json writes every public property regardless of the DataContract
            // attributes, so hide_advice appears in this output even though it has no DataMember.
            return JsonSerializer.Serialize(obj, new JsonSerializerOptions { WriteIndented = true });
        }

        /// <summary>
        /// convert from json string to object
        /// </summary>
        public static T ToObject<T>(string json)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                // DataContractJsonSerializer fills only DataMember members, so on JsonS3Data
                // hide_advice stays unset; a null json throws from GetBytes before the stream is
                // created.
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }

        /// <summary>
        /// Upload data to S3
        /// </summary>
        public static bool S3Upload(JsonS3Data s3data)
        {
            bool bRes = false;
            string json = ToJson(s3data);
            // The name is user, an underscore, then the report date as eight digits
            // year-month-day, plus ".json". Parsing runs outside the try, so a report_date that
            // cannot be parsed throws to the caller instead of returning false.
            string filename = s3data.user + "_" + DateTime.Parse(s3data.report_date).ToString("yyyyMMdd") + ".json";

            try
            {
                // Written to the current working directory; the request below reads the same
                // relative path through FilePath.
                File.WriteAllText(filename, json);

                var s3Config = new AmazonS3Config()
                {
                    RegionEndpoint = BucketRegion,
                };
                // On the first call there is no client yet, so the null-conditional skips
                // disposal.
                s3Client?.Dispose();
                s3Client = new AmazonS3Client(AccessKey, SecretKey, s3Config);

                PutObjectRequest request = new PutObjectRequest()
                {
                    BucketName = BucketName,
                    Key = "daily-report/" + filename,
                    FilePath = "./" + filename
                };

                // Any exception from writing the file, creating the client or uploading is
                // swallowed by the empty catch, so bRes stays false.
                s3Client.PutObject(request);
                bRes = true;
            }
            catch (Exception) { }
            finally { File.Delete(filename); }

            return bRes;
        }

        /// <summary>
        /// Json data for daily report
        /// </summary>
        [DataContract]
        public class JsonS3Data
        {
            [DataMember]
            public string user { get; set; }
            [DataMember]
            public string report_date { get; set; }
            [DataMember]
            public int imp_time { get; set; }
            [DataMember]
            public int time { get; set; }
            [DataMember]
            public string app_version { get; set; }
            [DataMember]
            public string dic_version { get; set; }
            [DataMember]
            public int learned_shortcut { get; set; }
            [DataMember]
            public Dictionary<int,int> used_shortcut_count { get; set; }
            [DataMember]
            public Dictionary<int, int> operation_count { get; set; }
            /// <summary>
            /// Written by ToJson but, lacking DataMember, never filled by ToObject.
            /// </summary>
            public List<int> hide_advice { get; set; }
        }
    }
}
