using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace MinoLor
{
    /// <summary>
    /// Common controls and state queries of every controllable animation (component, callback,
    /// coroutine or tween based).
    /// </summary>
    public interface IControllableAnimation
    {
        void Play();
        void SetPaused(bool pause);
        void Kill(bool rewind = true, bool complete = false);
        void Rewind();
        bool IsPlaying();
        bool IsPaused();
        bool IsCompleteOrKilled();
        bool IsComplete();
        bool IsKilled();
        bool IsInfinite();
        void AddOnCompleteListener(System.Action onComplete);
        void RemoveOnCompleteListener(System.Action onComplete);
        Task<bool> WaitToFinish(CancellationToken ct);
        IEnumerator WaitToFinish();
    }
}
