using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// Sizes its rect to the height of its active children stacked one below the other.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitterForChildren : MonoBehaviour
    {
        public void Refresh()
        {
            float height = 0f;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf && child is RectTransform rect)
                {
                    height += rect.sizeDelta.y;
                }
            }
            ((RectTransform)transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }
}
