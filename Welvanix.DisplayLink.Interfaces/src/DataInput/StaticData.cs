using System;
using System.IO;

namespace Welvanix.DisplayLink.Interfaces.DataInput
{
    /// <summary>
    /// The folders where the programs keep configuration, caches and licence state, under the
    /// user's application-data folder. StoredDataPath is the program's own folder (the light
    /// edition has its own); SharedStoredDataPath is shared by the programs. The application-data
    /// folder is read once, at InitStaticData or first use; each folder is created on first use.
    /// </summary>
    public static class StaticData
    {
        private static bool _isLight;
        private static string _root;

        public static void InitStaticData(bool isLight)
        {
            _isLight = isLight;
            _root = ReadRoot();
        }

        private static string Root
        {
            get { return _root ?? (_root = ReadRoot()); }
        }

        private static string ReadRoot()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Welvanix");
        }

        public static string StoredDataPath
        {
            get { return Ensure(Path.Combine(Root, _isLight ? "DisplayLink Lite" : "DisplayLink")); }
        }

        public static string SharedStoredDataPath
        {
            get { return Ensure(Path.Combine(Root, "Shared")); }
        }

        private static string Ensure(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
