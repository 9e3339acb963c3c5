using UnityEngine;

namespace Zenvelin.InputSystem
{
    /// <summary>
    /// UI script that gets the game's pointer and touch events; true means the event was handled.
    /// </summary>
    public interface IUiEventReceiver
    {
        bool OnPointerClick(GameObject target);
        bool OnPointerDown(GameObject target);
        bool OnPointerUp(GameObject target);
        bool OnTouchStart(GameObject target);
        bool OnTouchEnd(GameObject target);
    }

    /// <summary>
    /// The input setup asset the menu is set up with.
    /// </summary>
    [CreateAssetMenu(fileName = "InputMatrixProvider", menuName = "ScriptableObjects/InputMatrixProvider", order = 1)]
    public class InputMatrixProvider : ScriptableObject
    {
    }
}
