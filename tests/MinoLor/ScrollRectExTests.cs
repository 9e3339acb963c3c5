/*
 * Puts a vertical-only ScrollRectEx inside a horizontal-only ScrollRect and sends pointer events
 * to the inner one to see which rect scrolls. Drags that run mostly across the inner axis go to
 * the parent. Wheel scrolls go to the parent only when routeScrollEventsToParent is set.
 */
using MinoLor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ScrollRectExTests : EngineTest
    {
        ScrollRect outer;
        ScrollRectEx inner;

        public ScrollRectExTests()
        {
            outer = Make<ScrollRect>("Outer");
            outer.vertical = false;
            outer.content = new GameObject("OuterContent", typeof(RectTransform)).transform as RectTransform;
            inner = Make<ScrollRectEx>("Inner", outer.transform);
            inner.horizontal = false;
            inner.content = new GameObject("InnerContent", typeof(RectTransform)).transform as RectTransform;
            EngineLoop.Frame(0.02f);
        }

        /// <summary>
        /// Sends one full drag gesture in a single call (initialize, begin, drag, end) with the
        /// whole delta on the drag step, then runs a frame so positions update.
        /// </summary>
        void Drag(Vector2 delta)
        {
            var data = new PointerEventData(null) { delta = delta };
            ExecuteEvents.ExecuteHierarchy(inner.gameObject, data, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.ExecuteHierarchy(inner.gameObject, data, ExecuteEvents.beginDragHandler);
            ExecuteEvents.ExecuteHierarchy(inner.gameObject, data, ExecuteEvents.dragHandler);
            ExecuteEvents.ExecuteHierarchy(inner.gameObject, data, ExecuteEvents.endDragHandler);
            EngineLoop.Frame(0.02f);
        }

        [Fact]
        public void DragAcrossItsAxisGoesToTheParentAndAlongItStaysHere()
        {
            // (30, 5) is mostly horizontal, across the inner axis, so only the outer content
            // moves, by x 30; (2, 20) is mostly vertical, so only the inner content moves, by y
            // 20.
            Drag(new Vector2(30, 5));
            Assert.Equal(new Vector2(30, 0), outer.content.anchoredPosition);
            Assert.Equal(Vector2.zero, inner.content.anchoredPosition);

            Drag(new Vector2(2, 20));
            Assert.Equal(new Vector2(30, 0), outer.content.anchoredPosition);
            Assert.Equal(new Vector2(0, 20), inner.content.anchoredPosition);
        }

        [Fact]
        public void WheelScrollGoesToTheParentOnlyWhenSet()
        {
            // A scroll delta of (4, -1) moves the vertical-only inner content to y 1; with routing
            // on, the outer content takes x 4 and the inner stays put.
            var data = new PointerEventData(null) { scrollDelta = new Vector2(4, -1) };
            ExecuteEvents.ExecuteHierarchy(inner.gameObject, data, ExecuteEvents.scrollHandler);
            Assert.Equal(new Vector2(0, 1), inner.content.anchoredPosition);
            Assert.Equal(Vector2.zero, outer.content.anchoredPosition);

            inner.routeScrollEventsToParent = true;
            ExecuteEvents.ExecuteHierarchy(inner.gameObject, data, ExecuteEvents.scrollHandler);
            Assert.Equal(new Vector2(4, 0), outer.content.anchoredPosition);
            Assert.Equal(new Vector2(0, 1), inner.content.anchoredPosition);
        }
    }
}
