/*
 * Reports clicks on TextMeshPro link tags by raising OnLinkClicked with the clicked link's ID.
 * OnEnable caches the text component, the parent canvas and the camera needed for hit testing.
 * OnPointerClick then uses those cached references, so it relies on OnEnable having run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoLor
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TMPLinks : MonoBehaviour, IPointerClickHandler
    {
        public System.Action<string> OnLinkClicked;

        private TextMeshProUGUI pTextMeshPro;
        private Canvas pCanvas;
        private Camera pCamera;

        protected virtual void OnEnable()
        {
            pTextMeshPro = GetComponent<TextMeshProUGUI>();
            pCanvas      = GetComponentInParent<Canvas>();

            // Screen Space Overlay canvases are hit-tested without a camera, so null is passed.
            // Other render modes use the canvas's world camera.
            if (pCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                pCamera = null;
            }
            else
            {
                pCamera = pCanvas.worldCamera;
            }

            // Pointer clicks are only delivered to text that is a raycast target, so without it
            // this handler never runs.
            if (!pTextMeshPro.raycastTarget)
            {
                Debug.LogError(pTextMeshPro.name + " is no raycast target. No clicks on links will be detected. Change ExtraSettings > 'Raycast target' to true.");
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Hit-tests the current mouse position rather than eventData.position. It returns -1
            // when no link is under the pointer.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(pTextMeshPro, Input.mousePosition, pCamera);
            if (linkIndex != -1)
            {
                // was a link clicked?
                TMP_LinkInfo linkInfo = pTextMeshPro.textInfo.linkInfo[linkIndex];

                if (OnLinkClicked != null)
                {
                    // Passes the ID from the link tag, for example "help" from <link="help">.
                    OnLinkClicked(linkInfo.GetLinkID());
                }
            }
        }

    }
}
