/*
 * Base of the laser and mirror system objects, each on a child of its piece. The renderer drives
 * OnPickUp, OnDropDown and UpdatePosition; Update reads the piece's current panel type; pick-up
 * and drop report the slot to the static SaveData and RemoveData listeners. Static events belong
 * to each closed generic type, so PieceSystem<Color> and PieceSystem<MirrorType> raise separate
 * event sets.
 */
using System;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;

namespace Scrpts.UI
{
    /// <summary>
    /// A mirror or laser piece's system object. Like StarSystem, it reports its slot to the save
    /// system on pick-up and drop, here with the piece's kind (mirror type or laser colour).
    /// </summary>
    public abstract class PieceSystem<TKind> : MonoBehaviour
    {
        /// <summary>
        /// These are plain fields, not events, so renderers invoke them directly.
        /// </summary>
        public Action OnPickUp;
        public Action OnDropDown;
        public Action<Vector2> UpdatePosition;

        [SerializeField] protected bool IsOnGrid;
        [SerializeField] protected bool IsOnInventory;
        [SerializeField] protected bool IsOnShop;
        /// <summary>
        /// The slot of the last save; removal reports this slot, not the current one, and it is (0,
        /// 0) before any save.
        /// </summary>
        [SerializeField] private Vector2Int LastPosition;

        public static event Action<Vector2Int, Vector3, Vector3, TKind, bool, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool, bool> RemoveData;
        public static event Action<ObjectUIExtension> OnPickUpMirror;
        public static event Action OnDropDownMirror;

        protected abstract TKind Kind { get; }

        protected virtual void Awake()
        {
            UpdatePosition += OnUpdatePosition;

            // Delegates run in subscription order: the broadcast comes before the removal, and a
            // subclass's handlers added after base.Awake run last.
            OnPickUp += PickUpHandler;
            OnPickUp += RemovePieceData;

            // The slot is saved before the delayed broadcast is started.
            OnDropDown += SavePieceData;
            OnDropDown += DropDownHandler;
        }

        protected virtual void OnDestroy()
        {
            OnDropDown -= DropDownHandler;
            OnDropDown -= SavePieceData;

            OnPickUp -= RemovePieceData;
            OnPickUp -= PickUpHandler;

            UpdatePosition -= OnUpdatePosition;
        }

        /// <summary>
        /// Recomputed every frame from the piece's ObjectUIExtension, as StarSystem does.
        /// </summary>
        private void Update()
        {
            // With no ObjectUIExtension on the parent, all three flags become false.
            PanelUIExtension.Type rowType = transform.parent.TryGetComponent(out ObjectUIExtension piece) ? piece.ActuallyRowType : PanelUIExtension.Type.None;

            IsOnGrid = rowType == PanelUIExtension.Type.GameGrid;
            IsOnInventory = rowType == PanelUIExtension.Type.Backpack;
            IsOnShop = rowType == PanelUIExtension.Type.Shop;
        }

        private void OnUpdatePosition(Vector2 position)
        {
            transform.position = position;
        }

        private void DropDownHandler()
        {
            // The broadcast runs only after the frame's Update has recomputed the panel flags.
            StartCoroutine(OnDropDownMirrorDelayed());
        }

        private System.Collections.IEnumerator OnDropDownMirrorDelayed()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            OnDropDownMirror?.Invoke();
        }

        private void PickUpHandler()
        {
            OnPickUpMirror?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }

        /// <summary>
        /// Saves the slot as (cell's sibling index, row's sibling index), from the hierarchy
        /// piece system → piece → cell → row.
        /// </summary>
        private void SavePieceData()
        {
            // Pieces outside the grid, backpack and shop are not saved; the flags come from the
            // last Update.
            if (!IsOnGrid && !IsOnInventory && !IsOnShop) return;

            Transform element = transform.parent;
            Transform cell = element.parent;

            // (column, row), the same order as StarData.Position.
            Vector2Int index = new Vector2Int(cell.GetSiblingIndex(), cell.parent.GetSiblingIndex());

            bool editable = element.GetComponent<ObjectUIExtension>().EditableObject;

            SaveData?.Invoke(index, element.position, element.rotation.eulerAngles, Kind, editable, IsOnGrid, IsOnInventory, IsOnShop);

            LastPosition = index;
        }

        private void RemovePieceData()
        {
            if (!IsOnGrid && !IsOnInventory && !IsOnShop) return;

            RemoveData?.Invoke(LastPosition, IsOnGrid, IsOnInventory, IsOnShop);
        }
    }
}
