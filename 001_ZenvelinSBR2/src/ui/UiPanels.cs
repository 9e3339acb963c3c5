using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The feedback form.
    /// </summary>
    public class UiFeedback : UiPanel
    {
    }

    /// <summary>
    /// The dialog with a level's details (see UiLevelDetailsChallenges).
    /// </summary>
    public class UiLevelDetailsDialog : MonoBehaviour
    {
    }

    /// <summary>
    /// The tutorials' overlay.
    /// </summary>
    public class UiTutorials : MonoBehaviour
    {
    }
}
