using DG.Tweening;

namespace MinoLor
{
    public static class UtilsDoTween
    {
        /// <summary>
        /// Kills every given tween that is still active. Null entries are skipped.
        /// </summary>
        public static void KillIfActive(params Tween[] tweens)
        {
            foreach (var tween in tweens)
            {
                if (tween != null && tween.IsActive())
                    tween.Kill();
            }
        }
    }
}
