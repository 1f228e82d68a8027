/*
 * Refreshes a per-user copy of LanroVio and starts it. Main stops if a LanroVio process is
 * running, deletes the old copy under the roaming application-data folder, copies the folder
 * beside the working directory into it with the recursive DirectoryCopy, then starts LanroVio.exe
 * from that copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace FenveVex {
    class Program {
        static void Main(string[] args) {
            // The name is matched without the .exe extension, and the check runs before anything
            // is deleted.
            if (Process.GetProcessesByName("LanroVio").Count() > 0) {
                Console.WriteLine("LanroVioが起動中です。");
                Console.WriteLine("");
                Console.WriteLine("終了するには何かキーを入力してください");
                Console.ReadKey(false);
                return;
            }

            //コピー元のディレクトリ
            string sourceDir = Environment.CurrentDirectory + "\\LanroVio-消さないでください";

            //コピー先のディレクトリ
            string destDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\LanroVio";

            if (Directory.Exists(destDir)) {
                try {
                    // Deleting the whole tree first matters because DirectoryCopy only adds or
                    // overwrites files, so files gone from the source would otherwise remain.
                    Directory.Delete(destDir, true);
                }
                catch(Exception e) {
                    Console.WriteLine("フォルダ削除時にエラーになりました。");
                    Console.WriteLine("[" + destDir + "]");
                    Console.WriteLine("");
                    Console.WriteLine("エラー内容");
                    Console.WriteLine(e.Message);
                    Console.WriteLine("");
                    Console.WriteLine("終了するには何かキーを入力してください");
                    Console.ReadKey(false);
                    return;
                }
            }

            //ディレクトリをコピー
            DirectoryCopy(sourceDir, destDir);

            // The started process inherits this as its working directory, so it runs from the
            // fresh copy.
            Environment.CurrentDirectory = destDir;
            Process.Start("LanroVio.exe");

        }

        static void DirectoryCopy(string sourcePath, string destinationPath) {
            DirectoryInfo sourceDir = new DirectoryInfo(sourcePath);
            DirectoryInfo destinationDir = new DirectoryInfo(destinationPath);

            // コピー先のディレクトリがなければ作成する
            if (destinationDir.Exists == false) {
                destinationDir.Create();
                // Under Mono the info keeps the state read before Create, and setting the attributes
                // would not find the new directory.
                destinationDir.Refresh();
                // Attributes are copied only for directories created here, not for ones that
                // already existed.
                destinationDir.Attributes = sourceDir.Attributes;
            }

            // ファイルのコピー
            foreach (FileInfo fileInfo in sourceDir.GetFiles()) {
                // Overwrite is true, so a same-named file in the destination is replaced.
                fileInfo.CopyTo(destinationDir.FullName + @"\" + fileInfo.Name, true);
            }

            // ディレクトリのコピー（再帰を使う）
            foreach (DirectoryInfo directoryInfo in sourceDir.GetDirectories()) {
                // Each nested call creates its own destination subdirectory before copying into
                // it.
                DirectoryCopy(directoryInfo.FullName, destinationDir.FullName + @"\" + directoryInfo.Name);
            }
        }
    }
}
