using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using AdviceManagement.DataAccess;

namespace LanroVio.Tests
{
    /// <summary>
    /// Files the tests make: temporary folders, configuration files encrypted as XMLDecrypt reads
    /// them, and clean tables.
    /// </summary>
    internal static class TestFiles
    {
        /// <summary>
        /// Only Excel's Save trigger is enabled. Cut is disabled with lowercase "false" and Word's
        /// only trigger with "False", so Word must drop out entirely. The string Replace in
        /// XMLConfigTests is case-sensitive and matches Cut alone.
        /// </summary>
        public const string ConfigXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Configuration>
  <Version ConfigVersion=""7"" AppVersion=""1.0.0.0"" VoiceConfigVersion=""3"" />
  <App name=""Excel"" version=""16"">
    <TriggerName value=""Save"" number=""101"" suggestKey=""Ctrl+S"" count=""3"" enable=""true"" operationTime=""2500"">
      <Trigger name=""save""><Message value=""Press"" href=""save.html"" /><SubMessage value=""Also"" href="""" /></Trigger>
    </TriggerName>
    <TriggerName value=""Cut"" number=""102"" suggestKey=""Ctrl+X"" count=""1"" enable=""false"">
      <Trigger name=""cut""><Message value=""Cut"" href="""" /></Trigger>
    </TriggerName>
  </App>
  <App name=""Word"" version=""16"">
    <TriggerName value=""Bold"" number=""201"" suggestKey=""Ctrl+B"" count=""1"" enable=""False"">
      <Trigger name=""bold""><Message value=""Bold"" href="""" /></Trigger>
    </TriggerName>
  </App>
  <AppIcon name=""Excel"" path=""excel.ico"" />
</Configuration>";

        public static string NewFolder()
        {
            // A GUID-named folder per call keeps tests from sharing files; nothing here deletes it
            // afterwards.
            var dir = Path.Combine(Path.GetTempPath(), "lanrovio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes the XML encrypted with the AES-256-CBC key and IV that XMLDecrypt uses.
        /// </summary>
        public static string WriteEncrypted(string path, string xml)
        {
            // The file holds only the ciphertext with no IV in front, so the reader must use the
            // same fixed key and IV.
            using (var aes = Aes.Create())
            {
                // The key must encode to exactly 32 UTF-8 bytes and the IV to 16, or setting them
                // throws.
                aes.Key = Encoding.UTF8.GetBytes("YOUR_32_BYTE_AES_KEY_PLACEHOLDER");
                aes.IV = Encoding.UTF8.GetBytes("IV_PLACEHOLDER16");
                using (var encryptor = aes.CreateEncryptor())
                {
                    var plain = Encoding.UTF8.GetBytes(xml);
                    // TransformFinalBlock adds the default PKCS7 padding, rounding the length up
                    // to a multiple of 16; for example, 100 bytes of XML become 112.
                    File.WriteAllBytes(path, encryptor.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
            return path;
        }

        public static void ClearTables(params string[] tables)
        {
            using (var context = new DatabaseContext())
            {
                foreach (var table in tables)
                {
                    // Rows are deleted but the table itself stays.
                    context.Database.ExecuteSqlCommand("DELETE FROM " + table);
                }
            }
        }
    }
}
