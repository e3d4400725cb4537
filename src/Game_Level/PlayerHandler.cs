using System.IO;
using UnityEngine;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// Saves and loads the player's profile as one JSON file.
    /// </summary>
    public static class PlayerHandler
    {
        const string PlayerPath = "Player";
        const string PlayerFileName = "PlayerData.json";

        /// <summary>
        /// Hands back the saved profile, or the one given when none is saved.
        /// </summary>
        public static void ReadData(PlayerData data, out PlayerData readData)
        {
            string path = DataHandler.GetPath(PlayerPath, PlayerFileName);
            readData = DataHandler.FileExist(path) ? JsonUtility.FromJson<PlayerData>(File.ReadAllText(path)) : data;
        }

        public static void SaveData(PlayerData data)
        {
            Directory.CreateDirectory(DataHandler.GetFolderPath(PlayerPath));
            File.WriteAllText(DataHandler.GetPath(PlayerPath, PlayerFileName), JsonUtility.ToJson(data));
        }
    }
}
