using System.IO;
using UnityEngine;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// Paths of the saved files, all under Application.persistentDataPath.
    /// </summary>
    public static class DataHandler
    {
        public static string GetFolderPath(string folder)
        {
            return Path.Combine(Application.persistentDataPath, folder);
        }

        public static string GetPath(string folder, string file)
        {
            return Path.Combine(GetFolderPath(folder), file);
        }

        /// <summary>
        /// True for a file or a folder.
        /// </summary>
        public static bool FileExist(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }
    }
}
