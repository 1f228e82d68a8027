/*
 * Turns an encrypted configuration file into a StreamReader over its plain XML. SetStreamReader
 * reads the file's bytes and passes them, via Base64, to Decrypt, which runs AES in CBC mode with
 * PKCS7 padding using a fixed IV and key. Nothing is decrypted until the returned reader is read,
 * so a wrong key or corrupt data surfaces only then. The caller owns the reader and must close it.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace XMLConfig
{
    class XMLDecrypt
    {
        /// <summary>
        /// xmlを復号してStreamReaderに格納する
        /// </summary>
        /// <param name="file">xmlファイルのフルパス</param>
        /// <param name="sr">xmlの内容を格納するStreamReader</param>
        public static void SetStreamReader(string file, ref StreamReader sr)
        {
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();
            // The bytes are Base64-encoded here and decoded again in Decrypt, so Decrypt works on
            // the file's own bytes.
            Decrypt(Convert.ToBase64String(bytes), "IV_PLACEHOLDER16", "YOUR_32_BYTE_AES_KEY_PLACEHOLDER", ref sr);

        }

        /// <summary>
        /// AES256で復号化して、StreamReaderに格納
        /// </summary>
        /// <param name="cipher">暗号化されたテキスト</param>
        /// <param name="iv">初期化ベクトル</param>
        /// <param name="key">キー</param>
        /// <param name="sr">復号したxmlの内容を格納するStreamReader</param>
        public static void Decrypt(string cipher, string iv, string key, ref StreamReader sr)
        {
            using (RijndaelManaged RijndaelCipher = new RijndaelManaged())
            {
                //共有鍵設定
                RijndaelCipher.BlockSize = 128; //IV設定したバイト数と同じ
                RijndaelCipher.KeySize = 256; //鍵長256bit = 32バイト
                RijndaelCipher.Mode = CipherMode.CBC; //CBCモード
                RijndaelCipher.Padding = PaddingMode.PKCS7; //デフォルトの詰め物設定

                // The UTF-8 bytes of iv must number 16 and those of key 32, matching BlockSize and
                // KeySize, or these setters throw.
                RijndaelCipher.IV = Encoding.UTF8.GetBytes(iv);
                RijndaelCipher.Key = Encoding.UTF8.GetBytes(key);

                //復号化の準備をする↓
                ICryptoTransform decryptor = RijndaelCipher.CreateDecryptor(RijndaelCipher.Key, RijndaelCipher.IV);

                CryptoStream cryptoStream = new CryptoStream(new MemoryStream(Convert.FromBase64String(cipher)), decryptor, CryptoStreamMode.Read);
                sr = new StreamReader(cryptoStream);
            }          
        }
    }
}
