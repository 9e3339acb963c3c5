using System;
using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The running game: the inventory the rider races with and the state the game is in.
    /// </summary>
    public class Game : MonoBehaviour
    {
        public enum GameState
        {
            Menu,
            Racing,
            Paused,
            Finished
        }

        public class GameStateMachine
        {
            public GameState State { get; set; }
        }

        [NonSerialized]
        public Inventory Inventory = new Inventory();

        public readonly GameStateMachine StateMachine = new GameStateMachine();
    }
}
