/*
 * Base for components that follow an ObjectUIExtension on the same GameObject. They subscribe to
 * its pick-up, drag and drop events and unsubscribe on destroy. Each event stores the transform's
 * current position. GetActuallyPosition turns that stored screen position into a world point
 * through the main camera.
 */
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public abstract class SystemRendererHandler : MonoBehaviour
    {
        private ObjectUIExtension ObjectUIExtension;
        private Vector2 lastCachedPosition;

        public virtual void Awake()
        {
            // Requires an ObjectUIExtension on this GameObject; without one the field stays null
            // and the next line throws.
            TryGetComponent(out this.ObjectUIExtension);

            this.ObjectUIExtension.OnPickUpObject += OnPickUp;
            this.ObjectUIExtension.OnDragObject += OnDrag;
            this.ObjectUIExtension.OnDropDownObject += OnDropDown;
        }

        public virtual void OnDestroy()
        {
            this.ObjectUIExtension.OnPickUpObject -= OnPickUp;
            this.ObjectUIExtension.OnDragObject -= OnDrag;
            this.ObjectUIExtension.OnDropDownObject -= OnDropDown;
        }

        private void Start()
        {
            lastCachedPosition = transform.position;
        }

        public virtual void OnPickUp()
        {
            UpdatePosition();
        }

        public virtual void OnDrag()
        {
            UpdatePosition();
        }

        public virtual void OnDropDown()
        {
            UpdatePosition();
        }


        protected virtual void UpdatePosition()
        {
            lastCachedPosition = transform.position;
        }

        protected Vector2 GetActuallyPosition()
        {
            // Only x and y are kept, so the point passed to ScreenToWorldPoint has z 0, which that
            // call reads as the distance from the camera.
            Vector2 position = lastCachedPosition;
            return Camera.main.ScreenToWorldPoint(position);
        }
    }
}
