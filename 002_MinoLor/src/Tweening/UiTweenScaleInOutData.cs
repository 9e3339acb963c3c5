/*
 * An asset holding one set of scale-in and scale-out settings that ApplyTo copies field by field
 * onto a UiTweenScaleInOut, so many components can share them. Later edits to the asset reach a
 * component only when ApplyTo runs again.
 */
using UnityEngine;
using DG.Tweening;

namespace MinoLor.Tweening
{
    /// <summary>
    /// Shared settings for UiTweenScaleInOut components, applied on their OnEnable.
    /// </summary>
    [CreateAssetMenu(menuName = "MinoLor/UiTweenScaleInOutData")]
    public class UiTweenScaleInOutData : ScriptableObject
    {
        [Header("In")]
        public Vector3 InScale = Vector3.one;
        public float InDuration = 0.1f;
        public Ease InEase = Ease.OutQuad;

        [Header("Out")]
        public Vector3 OutScale = Vector3.one;
        public float OutDuration = 0.05f;
        public Ease OutEase = Ease.InQuad;

        public void ApplyTo(UiTweenScaleInOut tween)
        {
            tween.InScale = InScale;
            tween.InDuration = InDuration;
            tween.InEase = InEase;
            tween.OutScale = OutScale;
            tween.OutDuration = OutDuration;
            tween.OutEase = OutEase;
        }
    }
}
