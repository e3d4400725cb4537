/*
 * Loads every level's saved layout on Awake and keeps it in GameLevelDatas. Whenever the static
 * UpdateLevel event delivers a level index, it rebuilds the grid, inventory and shop panels. A
 * rebuild destroys the objects in each panel's cells, then instantiates a prefab for each
 * non-empty saved cell and finishes setting it up over a few frames in InitGridProperties. In the
 * other direction, the Star, Laser and Mirror systems raise SaveData and RemoveData, which fill or
 * empty the matching cell of the level at GameLevelIndex. The whole array is written back through
 * GameLevelHandler in OnDestroy.
 */
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scrpts.Game_Level
{
    public class GameLevel : MonoBehaviour
    {
        /// <summary>
        /// Selects which of the three panels a load targets; UpdateGrid maps each value to its row
        /// table in GameLevelData and to a PanelUIExtension type.
        /// </summary>
        public enum ObjectRootType
        {
            Inventory, Shop, Grid,
        }

        /// <summary>
        /// Static event that carries a level index; each subscribed GameLevel reloads all three
        /// panels for that level when it is invoked.
        /// </summary>
        public static System.Action<int> UpdateLevel;

        [Header("UI Properties")]
        [SerializeField] GameGridControler GridContainer;
        [SerializeField] GameGridControler InventoryContainer;
        [SerializeField] GameGridControler ShopContainer;
        
        [Header("Properties")]
        public int GameLevelIndex = 0;
        [Header("Prefabs To Load")]
        [SerializeField] ObjectsPrefabs Prefabs;

        [Header("Debug (Readonly)")]
        public GameLevelData[] GameLevelDatas;

        private void Awake()
        {
            // The data is loaded before any handler is attached, so an event raised after Awake
            // already finds the array in place.
            GameLevelDatas = GameLevelHandler.ReadData();

            UpdateLevel += OnUpdateIndex;
            // Each system's SaveData goes to a handler whose parameters match that system's data,
            // while all three RemoveData events share ClearAt.
            UI.StarSystem.SaveData += UpdateStarData;
            UI.LaserSystem.SaveData += UpdateLaserData;
            UI.MirrorSystem.SaveData += UpdateMirrorData;
            
            UI.StarSystem.RemoveData += ClearAt;
            UI.LaserSystem.RemoveData += ClearAt;
            UI.MirrorSystem.RemoveData += ClearAt;
        }

        private void OnDestroy()
        {
            // Saving comes first, while the array still holds every sync received; the handlers
            // are then detached from the static events so a destroyed instance stops receiving
            // them.
            GameLevelHandler.SaveData(GameLevelDatas);
            
            UI.StarSystem.RemoveData -= ClearAt;
            UI.LaserSystem.RemoveData -= ClearAt;
            UI.MirrorSystem.RemoveData -= ClearAt;

            UI.StarSystem.SaveData -= UpdateStarData;
            UI.LaserSystem.SaveData -= UpdateLaserData;
            UI.MirrorSystem.SaveData -= UpdateMirrorData;

            UpdateLevel -= OnUpdateIndex;
        }

        /// <summary>
        /// Runs as a coroutine: after two end-of-frame waits it selects the button of the player's
        /// last level, so Player.Instance must exist by then.
        /// </summary>
        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            LevelButtonRenderer.SelectButton.Invoke(Player.Instance.Data.LastLevel);
        }

        /// <summary>
        /// Handles UpdateLevel by storing the index, recording it as the player's last level only
        /// when the active scene has build index 1, and then rebuilding all three panels. The index
        /// must lie within GameLevelDatas (0 to 23 after ReadData), or UpdateGrid throws.
        /// </summary>
        void OnUpdateIndex(int index)
        {
            Debug.Log("OnUpdateIndex");
            GameLevelIndex = index;

            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                Player.Instance.Data.LastLevel = GameLevelIndex;
            }

            // Each panel is cleared before it is rebuilt, so objects from the previous level do
            // not remain beside the new ones.
            ClearGrid(GridContainer);
            UpdateGrid(GridContainer, ObjectRootType.Grid);

            ClearGrid(InventoryContainer);
            UpdateGrid(InventoryContainer, ObjectRootType.Inventory);

            ClearGrid(ShopContainer);
            UpdateGrid(ShopContainer, ObjectRootType.Shop);
        }

        /// <summary>
        /// Walks container, then row, then cell, and destroys every object placed in a cell. Unity
        /// defers Destroy to the end of the frame, so childCount does not shrink during the loop
        /// and each child is visited.
        /// </summary>
        void ClearGrid(GameGridControler root)
        {
            for (int i = 0; i < root.GridContainer.childCount; i++)
            {
                Transform rowTransform = root.GridContainer.GetChild(i);
                for (int j = 0; j < rowTransform.childCount; j++)
                {
                    Transform cellTransform = rowTransform.GetChild(j);

                    for (int k = 0; k < cellTransform.childCount; k++)
                    {
                        Destroy(cellTransform.GetChild(k).gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds one panel from the saved rows: for each non-empty cell it picks a prefab,
        /// instantiates it under the row and cell given by the stored Position, and starts
        /// InitGridProperties on it.
        /// </summary>
        void UpdateGrid(GameGridControler gridControler, ObjectRootType rootType)
        {
            List<LaserRenderer> laserObjects = new List<LaserRenderer>();
            List<MirrorRenderer> mirrorRenderers = new List<MirrorRenderer>();


            GameLevelData  levelData = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = levelData.inventoryData;
            GameGridData gridData = levelData.gridData;
            GameShopData shopData = levelData.shopData;

            RowData[] rows = null;

            PanelUIExtension.Type type = PanelUIExtension.Type.None;

            // Any other root type leaves rows null, so the method returns without placing
            // anything.
            switch (rootType)
            {
                case ObjectRootType.Inventory:
                    rows = inventoryData.Rows;
                    type = PanelUIExtension.Type.Backpack;
                    break;
                case ObjectRootType.Shop:
                    rows = shopData.Rows;
                    type = PanelUIExtension.Type.Shop;
                    break;
                case ObjectRootType.Grid:
                    rows = gridData.Rows;
                    type = PanelUIExtension.Type.GameGrid;
                    break;
                default:
                    break;
            }

            if (rows == null || rows.Length == 0)
            { 
                return;
            }

            for (int i = 0; i < rows.Length; i++)
            {
                RowData row = rows[i];
                for (int j = 0; j < row.Cells.Length; j++)
                {
                    CellData cell = row.Cells[j];
                    if (cell.ObjectType == ObjectType.None)
                    {
                        continue;
                    }

                    switch (cell.ObjectType)
                    {
                        case ObjectType.Laser:
                            LaserData laserData = cell.LaserObject;
                            Debug.Log($"Load New Data [Laser], [{laserData.Position}, {laserData.WorldPosition}, {laserData.Rotation}, {laserData.LaserColor.ToString()}, {cell.Editable}]");

                            // The prefab is matched by laser color; when nothing matches, the
                            // first entry is used, so LaserPrefabs needs at least one element.
                            LaserPrefab laserPrefab = Prefabs.LaserPrefabs.FirstOrDefault(laser => laser.LaserColor == laserData.LaserColor);
                            if (laserPrefab == null)
                            {
                                laserPrefab = Prefabs.LaserPrefabs[0];
                            }

                            // Position.y selects the row child and Position.x the cell inside it,
                            // so Position (2, 1) puts the laser in row 1, cell 2. The stored world
                            // position and Euler rotation are applied unchanged.
                            ObjectUIExtension laserObjectUIExtension = Instantiate(laserPrefab.Prefab, laserData.WorldPosition, Quaternion.Euler(laserData.Rotation), gridControler.GridContainer.GetChild(laserData.Position.y).GetChild(laserData.Position.x)).GetComponent<ObjectUIExtension>();
                            // Setup runs as a coroutine because it has to wait for frame ends
                            // after instantiation.
                            StartCoroutine(InitGridProperties(laserObjectUIExtension, cell.Editable, type));

                            break;
                        case ObjectType.Mirror:
                            MirrorData mirrorData = cell.MirrorObject;
                            Debug.Log($"Load New Data [Mirror], [{mirrorData.Position}, {mirrorData.WorldPosition}, {mirrorData.Rotation}, {mirrorData.MirrorType.ToString()}, {cell.Editable}]");

                            // Mirrors are matched by MirrorType in the same way, falling back to
                            // the first mirror prefab.
                            MirrorPrefab mirrorPrefab = Prefabs.MirrorPrefabs.FirstOrDefault(mirror => mirror.MirrorType == mirrorData.MirrorType);
                            if (mirrorPrefab == null)
                            {
                                mirrorPrefab = Prefabs.MirrorPrefabs[0];
                            }

                            ObjectUIExtension mirrorObjectUIExtension = Instantiate(mirrorPrefab.Prefab, mirrorData.WorldPosition, Quaternion.Euler(mirrorData.Rotation), gridControler.GridContainer.GetChild(mirrorData.Position.y).GetChild(mirrorData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(mirrorObjectUIExtension, cell.Editable, type));

                            break;
                        case ObjectType.Star:
                            StarData starData = cell.StarObject;
                            Debug.Log($"Load New Data [Mirror], [{starData.Position}, {starData.WorldPosition}, {starData.Rotation}, " +
                                $"{cell.Editable}]");

                            // Stars use a single prefab, so no lookup by type takes place.
                            StarPrefab starPrefab = Prefabs.StarPrefab;
                            if (starPrefab == null)
                            {
                                starPrefab = Prefabs.StarPrefab;
                            }

                            ObjectUIExtension starObjectUIExtension = Instantiate(starPrefab.Prefab, starData.WorldPosition, Quaternion.Euler(starData.Rotation), gridControler.GridContainer.GetChild(starData.Position.y).GetChild(starData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(starObjectUIExtension, cell.Editable, type));

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Finishes a freshly placed object over several frames. It assigns the panel type, then
        /// calls the pointer down, drag and up handlers in that order with null event data, so
        /// those handlers run without a PointerEventData.
        /// </summary>
        IEnumerator InitGridProperties(ObjectUIExtension objectUIExtension, bool editableObject, PanelUIExtension.Type type)
        {
            objectUIExtension.type = type;
            yield return new WaitForEndOfFrame();
            objectUIExtension.OnPointerDown(null);
            objectUIExtension.OnDrag(null);
            objectUIExtension.OnPointerUp(null);

            yield return new WaitForEndOfFrame();
            // The editable flag is applied only after the pointer sequence and one more frame end,
            // so that sequence runs before the flag is set.
            objectUIExtension.EditableObject = editableObject;
            yield return new WaitForEndOfFrame();

            // Shop objects only receive their row type and stop here, so OnDropDown is called only
            // for grid and inventory objects.
            if (type == PanelUIExtension.Type.Shop)
            {
                objectUIExtension.ActuallyRowType = PanelUIExtension.Type.Shop;
                yield break;
            }


            // Whichever renderer component the object carries receives OnDropDown; the three
            // checks are independent of one another.
            if (objectUIExtension.TryGetComponent<LaserRenderer>(out var laserRenderer))
            {
                laserRenderer.OnDropDown();
            }

            if (objectUIExtension.TryGetComponent<MirrorRenderer>(out var mirrorRenderer))
            {
                mirrorRenderer.OnDropDown();
            }

            if (objectUIExtension.TryGetComponent<StarRenderer>(out var starRenderer))
            {
                starRenderer.OnDropDown();
            }
        }

        /// <summary>
        /// Handles each system's RemoveData. The first true flag, checked as grid, then inventory,
        /// then shop, picks the table, and the cell at Position is reset to empty with no object
        /// data and Editable false. With all flags false, nothing changes.
        /// </summary>
        void ClearAt(Vector2Int Position, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log(Position.ToString() + " Sync Object Position (Remove Data)");
            GameLevelData data = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = data.inventoryData;
            GameGridData gridData = data.gridData;
            GameShopData shopData = data.shopData;

            CellData cellData = null;
            if (IsOnGrid)
            {
                // Rows are indexed by Position.y and cells by Position.x, matching how UpdateGrid
                // places objects.
                cellData = gridData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnInventory)
            {
                cellData = inventoryData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnShop)
            {
                cellData = shopData.Rows[Position.y].Cells[Position.x];
            }

            if (cellData == null)
            {
                return;
            }

                cellData.ObjectType = ObjectType.None;
                cellData.MirrorObject = null;
                cellData.LaserObject = null;
                cellData.StarObject = null;
                cellData.Editable = false;
        }

        /// <summary>
        /// Handles StarSystem.SaveData: it picks the table the same way ClearAt does and stores a
        /// new StarData in that cell.
        /// </summary>
        void UpdateStarData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log(Position.ToString() + " Sync Star Position");
            Debug.Log(Position.ToString() + " Sync Star Position Grid");
            GameLevelData data = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = data.inventoryData;
            GameGridData gridData = data.gridData;
            GameShopData shopData = data.shopData;

            CellData cellData = null;
            if (IsOnGrid)
            {
                cellData = gridData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnInventory)
            {
                cellData = inventoryData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnShop)
            {
                cellData = shopData.Rows[Position.y].Cells[Position.x];
            }

            if (cellData == null)
            {
                return;
            }

                cellData.ObjectType = ObjectType.Star;

                // Objects outside the grid are always editable, while on the grid the passed flag
                // decides. IsOnGrid true with Editable false gives false; IsOnInventory true gives
                // true whatever Editable is.
                cellData.Editable = !IsOnGrid || Editable;

                StarData starData = new StarData { Position = Position, WorldPosition = WorldPosition, Rotation = Rotation };
                // Only StarObject is replaced; the other object fields keep their values, and
                // ObjectType decides which one UpdateGrid reads.
                cellData.StarObject = starData;
        }

        /// <summary>
        /// Works like UpdateStarData for lasers, and also stores the color that UpdateGrid uses to
        /// pick the prefab on reload.
        /// </summary>
        void UpdateLaserData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, Color LaserColor, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log($"{Position} Sync Laser Position");
            Debug.Log(Position.ToString() + " Sync Laser Position Grid");
            GameLevelData data = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = data.inventoryData;
            GameGridData gridData = data.gridData;
            GameShopData shopData = data.shopData;

            CellData cellData = null;
            if (IsOnGrid)
            {
                cellData = gridData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnInventory)
            {
                cellData = inventoryData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnShop)
            {
                cellData = shopData.Rows[Position.y].Cells[Position.x];
            }

            if (cellData == null)
            {
                return;
            }

            cellData.ObjectType = ObjectType.Laser;

                cellData.Editable = !IsOnGrid || Editable;

                LaserData laserData = new LaserData{ Position = Position, WorldPosition = WorldPosition, Rotation = Rotation, LaserColor = LaserColor };

                cellData.LaserObject = laserData;
        }

        /// <summary>
        /// Follows the same pattern for mirrors; the stored MirrorType selects the prefab when the
        /// level is rebuilt.
        /// </summary>
        void UpdateMirrorData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, MirrorType MirrorType, bool Editable, bool IsOnGrid, bool IsOnInventory, bool IsOnShop)
        {
            Debug.Log(Position.ToString() + " Sync Mirror Position");
            GameLevelData data = GameLevelDatas[GameLevelIndex];

            GameInventoryData inventoryData = data.inventoryData;
            GameGridData gridData = data.gridData;
            GameShopData shopData = data.shopData;

            CellData cellData = null;
            if (IsOnGrid)
            {
                cellData = gridData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnInventory)
            {
                cellData = inventoryData.Rows[Position.y].Cells[Position.x];
            }
            else if (IsOnShop)
            {
                cellData = shopData.Rows[Position.y].Cells[Position.x];
            }

            if (cellData == null)
            {
                return;
            }

            cellData.ObjectType = ObjectType.Mirror;

                cellData.Editable = !IsOnGrid || Editable;

                MirrorData mirrorData = new MirrorData { Position = Position, WorldPosition = WorldPosition, Rotation = Rotation, MirrorType = MirrorType };

                cellData.MirrorObject = mirrorData;
        }
    }
}
