using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MinoLor
{
    // forward the events which are processed by the horizontal scroll panel to the parent scroll panel
    // this can be used when creating a horizontal scroll panel within a vertical one, in which case the events will be passed up to the outer scroll panel
    public class ScrollRectEx : ScrollRect
    {
        public bool routeScrollEventsToParent = false;

        protected bool routeToParent = false;

        /// <summary>
        /// The parent is initialized too, so it is ready if this drag is later routed to it. This
        /// rect still runs its own.
        /// </summary>
        public override void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // transform.parent must be set for every forwarded event.
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.initializePotentialDrag);
            base.OnInitializePotentialDrag(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if ((routeToParent))
            {
                ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.dragHandler);
			}
            else
            {
                base.OnDrag(eventData);
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            // If the x-value of the delta vector is grater than the y-value, then we are scrolling to the side
            if (!base.horizontal && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
            {
                routeToParent = true;
            }
            // If the y-value of the delta vector is grater than the x-value, then we are scrolling to the bottom or to the top
            else if (!base.vertical && Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y))
            {
                routeToParent = true;
            }
            else
            {
                routeToParent = false;
            }

            if (routeToParent)
            {
                ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.beginDragHandler);
			}
            else
            {
                base.OnBeginDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (routeToParent)
            {
                ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.endDragHandler);
            }
            else
            {
                base.OnEndDrag(eventData);
            }

            // Reset after every drag so the next drag decides again.
            routeToParent = false;
        }

		public override void OnScroll(PointerEventData eventData)
		{
			// Wheel scrolling is routed by this flag alone, regardless of direction.
			if (routeScrollEventsToParent)
			{
				ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.scrollHandler);
			}
			else
			{
				base.OnScroll(eventData);
			}
		}
	}
}
