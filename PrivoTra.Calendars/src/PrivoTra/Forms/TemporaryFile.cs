/*
 * Creates uniquely named empty files in the system temp folder and records their paths for
 * deletion when the process exits. Names are tried plain, then with suffixes " (2)" to " (999)".
 * The first name that is created goes into a locked shared list, and the first path added
 * subscribes the exit handler that deletes every listed file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PrivoTra.Forms {
    internal static class TemporaryFile {
        private static List<String> files = new List<String>();

        public static String GetFileName(String fileName, String ext) {
            String tempPath = Path.GetTempPath();

            for (int i = 1; i < 1000; i++) {
                String prefix;
                if (i == 1)
                    prefix = "";
                else
                    prefix = " (" + i + ")";
                String path = Path.Combine(tempPath, fileName + prefix + ext);
                if (!File.Exists(path)) {
                    try {
                        // CreateNew throws IOException if the file appeared after the Exists
                        // check, and the loop then tries the next suffix.
                        using (File.Open(path, FileMode.CreateNew, FileAccess.Write)) { }
                        lock (files) {
                            if (files.Count == 0)
                                AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
                            files.Add(path);
                        }
                        return path;
                    } catch (IOException) { }
                }
            }
            throw new InvalidOperationException();
        }

        static void CurrentDomain_ProcessExit(object sender, EventArgs e) {
            foreach (var item in files) {
                try {
                    File.Delete(item);
                } catch (IOException) { }
            }
        }

        public static String GetFileName(String ext) {
            String fileName = "t" + new Random().Next(10000000);
            return GetFileName(fileName, ext);
        }
    }
}
