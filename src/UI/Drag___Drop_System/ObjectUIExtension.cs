/*
 * Adds C# events on top of the base drag handlers: pick-up after pointer down, drag after each
 * drag step, and drop after pointer up. Each event fires after the base method has moved or
 * reparented the piece.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scrpts.UI.Drag___Drop_System
{
    [RequireComponent(typeof(Image))]
    public class ObjectUIExtension : ObjectUIExtensionBase
    {
        public event Action OnPickUpObject;
        public event Action OnDragObject;
        public event Action OnDropDownObject;

        public override void Awake()
        {
            base.Awake();
        }

        public override void OnPointerDown(PointerEventData eventData = null)
        {
            base.OnPointerDown(eventData);

            // Raised even when the base method returned early on a refused purchase.
            OnPickUpObject?.Invoke();
        }

        public override void OnDrag(PointerEventData eventData = null)
        {
            base.OnDrag(eventData);

            OnDragObject?.Invoke();
        }

        public override void OnPointerUp(PointerEventData eventData = null)
        {
            base.OnPointerUp(eventData);

            OnDropDownObject?.Invoke();
        }
    }
}
