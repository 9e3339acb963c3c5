// Engine stand-in: ScrollRect whose drag and wheel handlers move its content on the allowed axes (no inertia, no bounds).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        bool dragging;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;
        public virtual void OnBeginDrag(PointerEventData eventData) => dragging = true;
        public virtual void OnDrag(PointerEventData eventData) { if (dragging) Move(eventData.delta); }
        public virtual void OnEndDrag(PointerEventData eventData) => dragging = false;
        // Wheel down is positive, UI up is positive.
        public virtual void OnScroll(PointerEventData data) => Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y));

        void Move(Vector2 delta)
        {
            if (content == null) return;
            content.anchoredPosition += new Vector2(horizontal ? delta.x : 0, vertical ? delta.y : 0);
        }
    }
}
