using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The game's time shared by level objects: it stands still while the game is paused.
    /// </summary>
    [CreateAssetMenu(fileName = "GameTimeReference", menuName = "ScriptableObjects/GameTimeReference", order = 1)]
    public class GameTimeReference : ScriptableObject
    {
        public bool Paused;

        public float deltaTime
        {
            get { return Paused ? 0f : Time.deltaTime; }
        }
    }
}
