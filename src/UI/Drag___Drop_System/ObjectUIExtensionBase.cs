/*
 * Drags a UI piece between panels. Pointer down lifts it onto the canvas, first copying shop and
 * editor-spawner pieces, and at build index 1 this costs 10 from the balance. Each drag step moves
 * it with the mouse and picks a target panel and ActuallyRowType. Pointer up reparents it to that
 * panel or back to the previous one. OnDrag must run before OnPointerUp, because the drop reads
 * the TargetPanel set by the drag. Any build index other than 1 skips the balance checks.
 */
using Scrpts.Game_Level;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Scrpts.UI.Drag___Drop_System
{
    public abstract class ObjectUIExtensionBase : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public PanelUIExtension.Type type;
        public PanelUIExtension.Type ActuallyRowType;

        public bool EditableObject = false;
        public bool IsClone;

        [SerializeField] private Transform TargetPanel;
        [SerializeField] private Transform canvas;

        private PanelUIExtension[] panelsUI;
        private Transform lastParent;

        private RectTransform _rectTransform;
        private Image _image;


        public virtual void Awake()
        {
            _rectTransform = transform.GetComponent<RectTransform>();
            _image = transform.GetComponent<Image>();

            panelsUI = FindObjectsOfType<PanelUIExtension>();
            canvas = GameObject.FindGameObjectWithTag("Canvas").transform;
            // A shop clone whose purchase is refused is dropped back here.
            lastParent = transform.parent;
        }

        public virtual void Start()
        {
            ActuallyRowType = PanelUIExtension.Type.None;
        }

        public virtual void OnPointerDown(PointerEventData eventData = null)
        {
            if (type == PanelUIExtension.Type.Shop || type == PanelUIExtension.Type.EditorSpawner)
            {
                if (eventData != null)
                {
                    bool isEditor = (SceneManager.GetActiveScene().buildIndex != 1);
                    // Checking the balance first lets a short balance show the message; if
                    // ChangeBalance still returns false, the method returns without a message.
                    if (isEditor || Player.GetBalance() >= 10)
                    {
                        if (isEditor || Player.ChangeBalance(-10))
                        {
                            // The copy is left in the source slot. This object goes on to be
                            // lifted and is marked as the clone.
                            Instantiate(gameObject, transform.position, transform.rotation, transform.parent);
                            IsClone = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        MessageHandler.ShowMessage("Nie Masz Wystarczająco Pieniędzy");
                        return;
                    }
                }
            }
            
            // With raycasts off, pointer hits pass through the dragged image to the panels
            // beneath.
            _image.raycastTarget = false;

            lastParent = transform.parent;
            transform.SetParent(canvas);
        }

        public virtual void OnDrag(PointerEventData eventData = null)
        {
            Vector2 mousePosition = Input.mousePosition;
            // The piece follows the mouse only for real pointer events, only if it is editable or
            // the scene is not build index 1, and for shop or spawner pieces only once cloned. A
            // call with null eventData only recomputes the target.
            if (eventData != null)
                if ((!EditableObject && SceneManager.GetActiveScene().buildIndex != 1) || EditableObject)
                    if ((type == PanelUIExtension.Type.Shop && IsClone) ||
                        (type == PanelUIExtension.Type.EditorSpawner && IsClone) ||
                        (type != PanelUIExtension.Type.Shop && type != PanelUIExtension.Type.EditorSpawner))
                        transform.position = mousePosition;

            Vector3 myPosition = _rectTransform.transform.position;
            // Distance of the piece from the origin. For example, at (300, 400) it is 500, and
            // only panels closer than that to the piece become candidates.
            float myDistance = Mathf.Sqrt(Mathf.Pow(myPosition.x, 2) + Mathf.Pow(myPosition.y, 2));

            var panelsDistanceIsOk = new System.Collections.Generic.List<PanelUIExtension>();
            foreach (PanelUIExtension panel in panelsUI)
            {
                Vector3 panelPosition = panel.transform.position;

                float distance = Vector2.Distance(myPosition, panelPosition);

                if (distance < myDistance) panelsDistanceIsOk.Add(panel);
            }

            if (panelsDistanceIsOk.Count > 0)
            {
                // Starts from the first candidate even if it is occupied. Later candidates replace
                // it only when they are closer and have no children.
                PanelUIExtension targetPanel = panelsDistanceIsOk[0];

                foreach (PanelUIExtension panel in panelsDistanceIsOk)
                {
                    Vector3 panelPosition = panel.transform.position;

                    float distance = Vector2.Distance(myPosition, panelPosition);
                    float prevDistance = Vector2.Distance(myPosition, targetPanel.transform.position);

                    if (distance < prevDistance && panel.transform.childCount == 0) targetPanel = panel;
                }

                TargetPanel = targetPanel.transform;
                // A refusing panel sends the piece back to its last cell, where it stays unless it is
                // a clone, which is refunded and destroyed.
                ActuallyRowType = targetPanel.CanDropObject(type) ? targetPanel.GetType() : IsClone ? PanelUIExtension.Type.None : lastParent.GetComponent<PanelUIExtension>().GetType();
            }
            else
            {
                TargetPanel = null;
                // With no panel near, the piece goes back to its last cell.
                ActuallyRowType = lastParent.GetComponent<PanelUIExtension>().GetType();
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData = null)
        {
            // Without a target from the last drag step, the piece returns to the parent it was
            // lifted from.
            Transform parent = TargetPanel == null ? lastParent : TargetPanel;

            if (TargetPanel != null)
            {
                PanelUIExtension panelUI = TargetPanel.GetComponent<PanelUIExtension>();

                // A disallowed target falls back to the previous parent. The piece keeps its type
                // there, unless it is a clone, which takes the panel's type.
                if (!panelUI.CanDropObject(type)) parent = lastParent;

                if (parent == TargetPanel || IsClone) type = panelUI.GetType();
            }

            // A clone dropped back on its source shop or spawner is refunded 10 at build index 1
            // and destroyed. If the refund fails, the clone is kept and reparented. Destroy takes
            // effect later, so the lines below still run.
            if (parent == lastParent && (type == PanelUIExtension.Type.Shop || type == PanelUIExtension.Type.EditorSpawner))
                if (IsClone)
                    if (SceneManager.GetActiveScene().buildIndex != 1 || Player.ChangeBalance(10))
                        Destroy(gameObject);

            transform.SetParent(parent);
            // Snaps the piece onto the parent's position so it sits centred in the cell.
            transform.position = parent.position;
            _image.raycastTarget = true;
        }
    }
}
