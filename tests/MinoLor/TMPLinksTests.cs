/*
 * Checks that a click on linked rich text reports the link's id, and that a click elsewhere on the
 * same text reports nothing. A canvas-parented text with the link component is laid out over one
 * frame, and then pointer clicks are sent at two mouse positions.
 */
using MinoLor;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class TMPLinksTests : EngineTest
    {
        [Fact]
        public void AClickOnALinkReportsItsId()
        {
            var canvas = Make<Canvas>("Canvas");
            var go = new GameObject("Text", typeof(RectTransform));
            go.transform.SetParent(canvas.transform);
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(300, 40);
            rt.position = new Vector3(150, 20, 0);   // left edge at x 0, from y 0 to 40
            var links = go.AddComponent<TMPLinks>();
            // Visible text "Read the terms now": "terms" is characters 9..13, x 90..140 in 10-unit cells.
            go.GetComponent<TextMeshProUGUI>().text = "Read the <link=\"terms\"><b>terms</b></link> now";
            string clicked = null;
            // clicked stays null unless the component calls back with a link id.
            links.OnLinkClicked = id => clicked = id;
            EngineLoop.Frame(0.02f);

            // x 30 falls in cell 3, the "d" of "Read", left of the link's 90..140 span.
            Input.mousePosition = new Vector3(30, 20, 0);
            ExecuteEvents.ExecuteHierarchy(go, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            Assert.Null(clicked);

            // x 115 falls in cell 11, the "r" of "terms", inside the link.
            Input.mousePosition = new Vector3(115, 20, 0);
            ExecuteEvents.ExecuteHierarchy(go, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            Assert.Equal("terms", clicked);
        }
    }
}
