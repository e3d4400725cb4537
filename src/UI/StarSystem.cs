/*
 * Ties a star piece to saving and level progress. Awake wires the instance delegates. Pick-up
 * announces the lifted element and removes the saved entry. Drop saves the element's cell index,
 * position, rotation and panel flags, then raises the static drop event after the end of the frame
 * and a fixed step. Update recomputes the panel flags every frame from the renderer's
 * ObjectUIExtension. At build index 1, a laser of the matching colour marks the current level
 * completed and unlocks the next; the stop event undoes only a completion this star made.
 */
using System;
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scrpts.UI
{
    public class StarSystem : MonoBehaviour
    {
        /// <summary>
        /// Public delegate fields rather than events; Awake attaches this star's handlers to them.
        /// </summary>
        public Action<Color> OnHitStar;
        public Action<Color> OnStopHitStar;
        public Action OnPickUp;
        public Action OnDropDown;
        public Action<Vector2> UpdatePosition;
        
        public StarRenderer StarRenderer;
        public StarType type;

        [SerializeField] private bool IsOnGrid;
        [SerializeField] private bool IsOnInventory;
        [SerializeField] private bool IsOnShop;
        [SerializeField] private Vector2Int LastPosition;
        private bool CompletedLevel;

        /// <summary>
        /// Arguments: cell index, world position, Euler rotation, editable flag, then the on-grid,
        /// on-inventory and on-shop flags.
        /// </summary>
        public static event Action<Vector2Int, Vector3, Vector3, bool, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool, bool> RemoveData;
        /// <summary>
        /// Static, so subscribers hear pick-ups and drops from every star.
        /// </summary>
        public static event Action<ObjectUIExtension> OnPickUpMirror;
        public static event Action OnDropDownMirror;

        public static void OnDropDownStar_Invoke()
        {
            OnDropDownMirror?.Invoke();
        }


        private void Awake()
        {
            UpdatePosition += OnUpdatePosition;

            // Pick-up first announces the lifted element, then removes the saved entry.
            OnPickUp += PickUpHandler;
            OnPickUp += RemoveStarData;

            // Saving runs before the delayed drop event is scheduled.
            OnDropDown += SaveStarData;
            OnDropDown += DropDownHandler;

            OnStopHitStar += OnStopHitStarHandler;
            OnHitStar += OnHitStarHandler;
        }

        private void OnDestroy()
        {
            OnHitStar -= OnHitStarHandler;
            OnStopHitStar -= OnStopHitStarHandler;

            OnDropDown -= DropDownHandler;
            OnDropDown -= SaveStarData;

            OnPickUp -= RemoveStarData;
            OnPickUp -= PickUpHandler;

            UpdatePosition -= OnUpdatePosition;
        }

        private void Update()
        {
            // Each flag is true only when the renderer's ObjectUIExtension reports that panel
            // kind. Since ActuallyRowType holds one value, at most one flag is true.
            IsOnGrid = StarRenderer.TryGetComponent(out ObjectUIExtension gridPiece) &&
                       gridPiece.ActuallyRowType == PanelUIExtension.Type.GameGrid;
            IsOnInventory = StarRenderer.TryGetComponent(out ObjectUIExtension inventoryPiece) &&
                            inventoryPiece.ActuallyRowType == PanelUIExtension.Type.Backpack;
            IsOnShop = StarRenderer.TryGetComponent(out ObjectUIExtension shopPiece) &&
                       shopPiece.ActuallyRowType == PanelUIExtension.Type.Shop;
        }


        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
        }

        private void DropDownHandler()
        {
            StartCoroutine(OnDropDownMirrorDelayed());
        }

        private System.Collections.IEnumerator OnDropDownMirrorDelayed()
        {
            // The drop event waits for the end of this frame and then the next fixed step, so
            // listeners run after the drop has been applied.
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            OnDropDownMirror?.Invoke();
        }

        private void PickUpHandler()
        {
            // Passes the ObjectUIExtension of the star's parent, which is the dragged element.
            OnPickUpMirror?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }

        private void OnHitStarHandler(Color laserColor)
        {
            int buildIndex = SceneManager.GetActiveScene().buildIndex;
            if (buildIndex != 1) return;
            // An already completed level is not added again, and CompletedLevel stays false, so a
            // later stop event leaves it recorded.
            if (Player.Instance.Data.CompletedLevels.Contains(Player.Instance.Data.LastLevel)) return;

            if (!IsMachingColors(type, laserColor)) return;

            Debug.Log("On Hit Star");

            // For example, with LastLevel 3, level 3 is added to CompletedLevels and level 4 to
            // UnlockedLevels.
            Player.Instance.Data.CompletedLevels.Add(Player.Instance.Data.LastLevel);
            CompletedLevel = true;
            Player.Instance.Data.UnlockedLevels.Add(Player.Instance.Data.LastLevel + 1);

            LevelButtonRenderer.OnSelectButton_Invoke();
        }
        private void OnStopHitStarHandler(Color laserColor)
        {
            int buildIndex = SceneManager.GetActiveScene().buildIndex;
            if (buildIndex != 1) return;
            // Only undoes a completion that this star recorded, so one saved earlier stays.
            if (!CompletedLevel) return;

            if (!IsMachingColors(type, laserColor)) return;

            Debug.Log("On Hit Star");

            Player.Instance.Data.CompletedLevels.Remove(Player.Instance.Data.LastLevel);
            CompletedLevel = false;

            LevelButtonRenderer.OnSelectButton_Invoke();
        }


        private void SaveStarData()
        {
            // A star outside all three panel kinds saves nothing, and LastPosition keeps its
            // earlier value.
            if (!IsOnGrid && !IsOnInventory && !IsOnShop) return;

            Transform element = transform.parent;
            Transform cell = element.parent;

            // The index is (cell's sibling index, its row's sibling index). It relies on the
            // hierarchy star → element → cell → row.
            Vector2Int index = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            Vector3 position = element.position;
            Vector3 rotation = element.rotation.eulerAngles;

            bool editable = element.GetComponent<ObjectUIExtension>().EditableObject;

            SaveData?.Invoke(index, position, rotation, editable, IsOnGrid, IsOnInventory, IsOnShop);

            // Kept so the next pick-up removes the entry saved under this index.
            LastPosition = index;
        }

        private void RemoveStarData()
        {
            // The flags still hold the panel the star was last dropped on, so the removal targets
            // the same place the save used.
            if (!IsOnGrid && !IsOnInventory && !IsOnShop) return;

            RemoveData?.Invoke(LastPosition, IsOnGrid, IsOnInventory, IsOnShop);
        }


        private static bool IsMachingColors(StarType starType, Color laserColor)
        {
            // A star of type all matches any colour. Otherwise the laser must match Unity's named
            // colour: turqoise pairs with cyan, pink with magenta and light_green with green.
            return (starType == StarType.all ||
                    (starType == StarType.red && laserColor == Color.red) ||
                    (starType == StarType.yellow && laserColor == Color.yellow) ||
                    (starType == StarType.blue && laserColor == Color.blue) ||
                    (starType == StarType.white && laserColor == Color.white) ||
                    (starType == StarType.turqoise && laserColor == Color.cyan) ||
                    (starType == StarType.pink && laserColor == Color.magenta) ||
                    (starType == StarType.light_green && laserColor == Color.green));
        }
    }
}
