// Tween library replacement: the hidden object whose Update advances every live tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class TweenDriver : MonoBehaviour
    {
        static TweenDriver instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                // The driver is gone after the engine unloaded everything: tweens of that run die with it.
                tweens.ForEach(t => t.Kill());
                tweens.Clear();
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenDriver>();
            }
            tweens.Add(tween);
        }

        void Update()
        {
            // Tweens created by callbacks during this pass start on the next frame.
            for (int i = 0, count = tweens.Count; i < count; i++)
                tweens[i].Update(Time.deltaTime);
            tweens.RemoveAll(t => !t.IsActive());
        }
    }
}
