using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Welvanix.DisplayLink.Interfaces.DataRouter
{
    /// <summary>
    /// The library items of one folder, keyed by full path, saved in the folder's lib.cache.
    /// </summary>
    [Serializable]
    public class FolderMetadata
    {
        public const string CacheFileName = "lib.cache";

        /// <summary>
        /// The file extensions a library shows, with the type of item each is.
        /// </summary>
        public static readonly Dictionary<string, string> ValidFileExtensions = new Dictionary<string, string>
        {
            { ".tpl", "Template" },
            { ".seq", "Sequence" },
            { ".qm", "Quick Message" },
            { ".bmp", "Image (BMP)" },
            { ".jpg", "Image (JPEG)" },
            { ".jpeg", "Image (JPEG)" },
            { ".gif", "Image (GIF)" },
            { ".png", "Image (PNG)" },
            { ".mpg", "Video (MPEG)" },
            { ".avi", "Video (AVI)" },
            { ".wmv", "Video (WMV)" },
        };

        public string folderPath;
        public Dictionary<string, FileMetadata> fileMetadata = new Dictionary<string, FileMetadata>();

        public FolderMetadata(string folderPath)
        {
            this.folderPath = folderPath;
            Scan();
        }

        /// <summary>
        /// Reads a lib.cache; an unreadable one gives the folder's items afresh.
        /// </summary>
        public static FolderMetadata LoadFromFile(string fileName)
        {
            FolderMetadata ret = null;
            try
            {
                using (Stream s = File.OpenRead(fileName))
                    ret = new BinaryFormatter().Deserialize(s) as FolderMetadata;
            }
            catch (Exception)
            {
            }
            if (ret == null)
                return new FolderMetadata(Path.GetDirectoryName(fileName));
            ret.folderPath = Path.GetDirectoryName(fileName);
            ret.Scan();
            return ret;
        }

        public void SaveToFile()
        {
            using (Stream s = new FileStream(Path.Combine(folderPath, CacheFileName), FileMode.Create, FileAccess.Write, FileShare.None))
                new BinaryFormatter().Serialize(s, this);
        }

        /// <summary>
        /// Adds the folder's new items, drops those whose file is gone, and saves the cache.
        /// </summary>
        public void Update()
        {
            if (!Directory.Exists(folderPath))
                return;
            Scan();
            SaveToFile();
        }

        private void Scan()
        {
            if (!Directory.Exists(folderPath))
                return;
            var present = new HashSet<string>();
            foreach (string file in Directory.GetFiles(folderPath))
            {
                if (!ValidFileExtensions.ContainsKey(Path.GetExtension(file).ToLowerInvariant()))
                    continue;
                string fullPath = Path.GetFullPath(file);
                present.Add(fullPath);
                if (!fileMetadata.ContainsKey(fullPath))
                    fileMetadata.Add(fullPath, new FileMetadata(fullPath));
            }
            foreach (string gone in new List<string>(fileMetadata.Keys))
                if (!present.Contains(gone))
                    fileMetadata.Remove(gone);
        }
    }
}
