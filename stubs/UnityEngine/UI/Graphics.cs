// Engine stand-in: UI components as plain state (no rendering).
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        /// <summary>
        /// Stored as given, unlike Unity's Image, which clamps fillAmount into 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }

    public partial class Selectable : UnityEngine.EventSystems.UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { }
}
