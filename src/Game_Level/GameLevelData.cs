/*
 * Holds one level's grid, inventory and shop tables and persists an array of levels as JSON, with
 * one file per level per table. Each table goes to its own folder from DataHandler.GetFolderPath,
 * and each file is named by a base name and the level index, such as GridLevelData_3.json.
 * ReadData builds 24 default levels and then overlays whatever files are found, while SaveData
 * writes every level of every table back. The async methods follow the same pattern for the grid
 * and inventory tables.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// One level's state. Each table is built by its own constructor, so a level with no saved file
    /// still has a layout to index.
    /// </summary>
    [Serializable]
    public class GameLevelData
    {
        public GameGridData gridData;
        public GameInventoryData inventoryData;
        public GameShopData shopData;

        /// <summary>
        /// GameLevelHandler writes only the three tables to disk, so Completed is kept in memory
        /// only.
        /// </summary>
        public bool Completed = false;

        public GameLevelData()
        {
            gridData = new GameGridData();
            inventoryData = new GameInventoryData();
            shopData = new GameShopData();
            Completed = false;
        }
    }

    public static class GameLevelHandler
    {
        /// <summary>
        /// Folder names and file base names: file i of a table is {BaseFileName}_{i}.json inside
        /// that table's folder.
        /// </summary>
        const string GameGridPath = "Grid";
        const string InventoryGridPath = "Inventory";
        const string ShopGridPath = "Shop";
        

        const string GameGridBaseFileName = "GridLevelData";
        const string InventoryGridBaseFileName = "InventoryLevelData";
        const string ShopGridBaseFileName = "ShopLevelData";


        #region Data

        /// <summary>
        /// Extension method that writes every level's grid, inventory and shop files synchronously,
        /// in that order.
        /// </summary>
        public static void SaveData(this GameLevelData[] data)
        {
            SaveGridData(data);
            SaveInventoryData(data);
            SaveShopData(data);
        }
        static void SaveGridData(GameLevelData[] data)
        {
            // The folder is created when DataHandler.FileExist reports it missing, so WriteAllText
            // has a directory to write into.
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(GameGridPath)))
            {
                System.IO.Directory.CreateDirectory(DataHandler.GetFolderPath(GameGridPath));
            }

            for (int i = 0; i < data.Length; i++)
            {
                // The level index gives the file name, so level 5 becomes GridLevelData_5.json;
                // WriteAllText replaces any earlier file of that name.
                string fileName = string.Format("{0}_{1}.json", GameGridBaseFileName, i);
                string path = DataHandler.GetPath(GameGridPath, fileName);


                // Only the table is serialized with JsonUtility, so reading the file back yields
                // just that table.
                string json = JsonUtility.ToJson(data[i].gridData);
                System.IO.File.WriteAllText(path, json);
            }
        }
        /// <summary>
        /// Same scheme as SaveGridData, using the inventory folder, base name and table.
        /// </summary>
        static void SaveInventoryData(GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(InventoryGridPath)))
            {
                System.IO.Directory.CreateDirectory(DataHandler.GetFolderPath(InventoryGridPath));
            }

            for (int i = 0; i < data.Length; i++)
            {
                string fileName = string.Format("{0}_{1}.json", InventoryGridBaseFileName, i);
                string path = DataHandler.GetPath(InventoryGridPath, fileName);


                string json = JsonUtility.ToJson(data[i].inventoryData);
                System.IO.File.WriteAllText(path, json);
            }
        }
        /// <summary>
        /// Same scheme again for the shop folder, base name and table.
        /// </summary>
        static void SaveShopData(GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(ShopGridPath)))
            {
                System.IO.Directory.CreateDirectory(DataHandler.GetFolderPath(ShopGridPath));
            }

            for (int i = 0; i < data.Length; i++)
            {
                string fileName = string.Format("{0}_{1}.json", ShopGridBaseFileName, i);
                string path = DataHandler.GetPath(ShopGridPath, fileName);


                string json = JsonUtility.ToJson(data[i].shopData);
                System.IO.File.WriteAllText(path, json);
            }
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it or catch its errors; the grid
        /// files are fully written before the inventory ones start.
        /// </summary>
        public static async void SaveDataAsync(this GameLevelData[] data)
        {
            await SaveGridDataAsync(data);
            await SaveInventoryDataAsync(data);
        }
        /// <summary>
        /// Writes each file with an awaited WriteAllTextAsync, one level after another in index
        /// order.
        /// </summary>
        static async Task SaveGridDataAsync(GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(GameGridPath)))
            {
                System.IO.Directory.CreateDirectory(DataHandler.GetFolderPath(GameGridPath));
            }


            for (int i = 0; i < data.Length; i++)
            {
                string fileName = string.Format("{0}_{1}.json", GameGridBaseFileName, i);
                string path = DataHandler.GetPath(GameGridPath, fileName);


                string json = JsonUtility.ToJson(data[i].gridData);
                await System.IO.File.WriteAllTextAsync(path, json);
            }
        }
        static async Task SaveInventoryDataAsync(GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(InventoryGridPath)))
            {
                System.IO.Directory.CreateDirectory(DataHandler.GetFolderPath(InventoryGridPath));
            }


            for (int i = 0; i < data.Length; i++)
            {
                string fileName = string.Format("{0}_{1}.json", InventoryGridBaseFileName, i);
                string path = DataHandler.GetPath(InventoryGridPath, fileName);


                string json = JsonUtility.ToJson(data[i].inventoryData);
                await System.IO.File.WriteAllTextAsync(path, json);
            }
        }

        /// <summary>
        /// Always returns 24 levels: each starts with default tables, and the Read methods then
        /// replace the tables for which files exist.
        /// </summary>
        public static GameLevelData[] ReadData()
        {
            GameLevelData[] data = new GameLevelData[24];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = new GameLevelData();
            }


            ReadGridData(ref data);
            ReadInvntoryData(ref data);
            ReadShopData(ref data);


            return data;
        }
        /// <summary>
        /// A missing folder resets every level's grid to defaults. Otherwise, indices from 0 up to
        /// the file count minus one are tried by name.
        /// </summary>
        static void ReadGridData(ref GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(GameGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return;
            }


            // The level files in the folder are counted, so with 10 files indices 0 to 9 are
            // read; levels with no file read keep the defaults set in ReadData.
            int filesCount = new System.IO.DirectoryInfo(DataHandler.GetFolderPath(GameGridPath)).GetFiles("*.json").Length;

            // A folder with no .json files is treated like a missing one.
            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return;
            }


            for (int i = 0; i < filesCount; i++)
            {
                string fileName = string.Format("{0}_{1}.json", GameGridBaseFileName, i);
                string path = DataHandler.GetPath(GameGridPath, fileName);

                // A gap in the numbering is logged and that level gets a default table. With files
                // 0, 1 and 3, the count is 3, so index 2 gets a default and file 3 is not read.
                if (!DataHandler.FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].gridData = new GameGridData();
                    continue;
                }

                string json = System.IO.File.ReadAllText(path);
                // FromJson builds a new table from the file, which replaces the default set in
                // ReadData.
                data[i].gridData = JsonUtility.FromJson<GameGridData>(json);
            }
        }
        /// <summary>
        /// Same scheme as ReadGridData, using the inventory folder and file names.
        /// </summary>
        static void ReadInvntoryData(ref GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(InventoryGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return;
            }


            // Counts every .json file in the inventory folder, whatever its name.
            int filesCount = new System.IO.DirectoryInfo(DataHandler.GetFolderPath(InventoryGridPath)).GetFiles("*.json").Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return;
            }


            for (int i = 0; i < filesCount; i++)
            {
                string fileName = string.Format("{0}_{1}.json", InventoryGridBaseFileName, i);
                string path = DataHandler.GetPath(InventoryGridPath, fileName);

                if (!DataHandler.FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].inventoryData = new GameInventoryData();
                    continue;
                }

                string json = System.IO.File.ReadAllText(path);
                data[i].inventoryData = JsonUtility.FromJson<GameInventoryData>(json);
            }
        }
        /// <summary>
        /// Same scheme again for the shop folder and file names.
        /// </summary>
        static void ReadShopData(ref GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(ShopGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].shopData = new GameShopData();
                }
                return;
            }


            int filesCount = new System.IO.DirectoryInfo(DataHandler.GetFolderPath(ShopGridPath)).GetFiles("*.json").Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].shopData = new GameShopData();
                }
                return;
            }


            for (int i = 0; i < filesCount; i++)
            {
                string fileName = string.Format("{0}_{1}.json", ShopGridBaseFileName, i);
                string path = DataHandler.GetPath(ShopGridPath, fileName);

                if (!DataHandler.FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].shopData = new GameShopData();
                    continue;
                }

                string json = System.IO.File.ReadAllText(path);
                data[i].shopData = JsonUtility.FromJson<GameShopData>(json);
            }
        }

        /// <summary>
        /// Async counterpart of ReadData that covers grid and inventory; the shop tables keep the
        /// defaults from the GameLevelData constructor.
        /// </summary>
        public static async Task<GameLevelData[]> ReadDataAsync()
        {
            GameLevelData[] data = new GameLevelData[24];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = new GameLevelData();
            }


            data = await ReadGridDataAsync(data);
            data = await ReadInvntoryDataAsync(data);

            return data;
        }
        /// <summary>
        /// Fills and returns the array that was passed in, so the caller's reference and the result
        /// are the same object.
        /// </summary>
        public static async Task<GameLevelData[]> ReadGridDataAsync(GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(GameGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return data;
            }


            int filesCount = new System.IO.DirectoryInfo(DataHandler.GetFolderPath(GameGridPath)).GetFiles("*.json").Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return data;
            }


            for (int i = 0; i < filesCount; i++)
            {
                string fileName = string.Format("{0}_{1}.json", GameGridBaseFileName, i);
                string path = DataHandler.GetPath(GameGridPath, fileName);

                if (!DataHandler.FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].gridData = new GameGridData();
                    continue;
                }

                // The file is read without blocking, and parsing and assignment then follow as in
                // ReadGridData.
                string json = await System.IO.File.ReadAllTextAsync(path);
                data[i].gridData = JsonUtility.FromJson<GameGridData>(json);
            }

            return data;
        }
        /// <summary>
        /// Inventory counterpart of ReadGridDataAsync, with the same fallback rules for a missing
        /// folder, an empty folder and numbering gaps.
        /// </summary>
        public static async Task<GameLevelData[]> ReadInvntoryDataAsync(GameLevelData[] data)
        {
            if (!DataHandler.FileExist(DataHandler.GetFolderPath(InventoryGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return data;
            }


            int filesCount = new System.IO.DirectoryInfo(DataHandler.GetFolderPath(InventoryGridPath)).GetFiles("*.json").Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return data;
            }


            for (int i = 0; i < filesCount; i++)
            {
                string fileName = string.Format("{0}_{1}.json", InventoryGridBaseFileName, i);
                string path = DataHandler.GetPath(InventoryGridPath, fileName);

                if (!DataHandler.FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].inventoryData = new GameInventoryData();
                    continue;
                }

                string json = await System.IO.File.ReadAllTextAsync(path);
                data[i].inventoryData = JsonUtility.FromJson<GameInventoryData>(json);
            }

            return data;
        }
        #endregion
    }
}
