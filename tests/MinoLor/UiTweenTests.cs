/*
 * Drives the UI tween components through timed frames and checks scale, alpha, position and
 * rotation, together with the order of their callbacks. Scaler builds a scale tween on its own
 * transform that grows to a given size on In and shrinks to half on Out. Counting builds a
 * UnityEvent that appends a label to a shared list, so a test can assert where a tween ended and
 * which in, out and complete events fired, in what order. Check times bracket each tween's end,
 * showing it still running just before and at its final value just after.
 */
using System.Collections.Generic;
using DG.Tweening;
using MinoLor.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Tests.MinoLor
{
    public class UiTweenTests : EngineTest
    {
        /// <summary>
        /// The default tolerance is 0.02; callers pass 0.0001 where a finished tween's end value
        /// should be exact, and a wider one for approximate eased midpoints.
        /// </summary>
        static void Near(float expected, float actual, float tolerance = 0.02f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.02f) => Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

        static UiTweenScaleInOut Scaler(float inScale = 2f)
        {
            var scale = Make<UiTweenScaleInOut>();
            scale.Target = scale.transform;
            scale.InScale = Vector3.one * inScale;
            scale.OutScale = Vector3.one * 0.5f;
            return scale;
        }

        static UnityEvent Counting(List<string> log, string entry)
        {
            var e = new UnityEvent();
            e.AddListener(() => log.Add(entry));
            return e;
        }

        [Fact]
        public void Group_InAndOutStartEveryTween()
        {
            var group = Make<UiTweenGroup>();
            var scale = Scaler();
            var fade = Make<UiTweenFadeInOut>();
            fade.FadeInOnEnable = false;
            fade.CanvasGroup = fade.gameObject.AddComponent<CanvasGroup>();
            group.AddTween(scale);
            group.AddTween(fade);
            // The second add of the same tween is ignored, as the count of 2 shows.
            group.AddTween(scale);
            Assert.Equal(2, group.animations.Count);
            EngineLoop.Frame(0.02f);

            group.In(0.2f);
            Run(0.3f);
            Near(Vector3.one * 2, scale.transform.localScale);
            Near(1f, fade.CanvasGroup.alpha);
            // With the fade removed, Out moves only the scale, so the alpha stays at 1.
            group.RemoveTween(fade);
            group.Out(0.2f);
            Run(0.3f);
            Near(Vector3.one * 0.5f, scale.transform.localScale);
            Near(1f, fade.CanvasGroup.alpha);
        }

        [Fact]
        public void FadeInOut_CanvasGroupFadesWithEaseThenOutAndDisables()
        {
            var log = new List<string>();
            var fade = Make<UiTweenFadeInOut>();
            fade.CanvasGroup = fade.gameObject.AddComponent<CanvasGroup>();
            fade.FadeOutAlpha = 0.2f;
            fade.FadeInDuration = 1f;
            fade.AutoFadeOutAfterIn = fade.DisableAfterOut = true;
            fade.InCompleteEvent = Counting(log, "in");
            fade.OutCompleteEvent = Counting(log, "out");
            fade.AddOnCompleteListener(() => log.Add("complete"));

            // A tiny frame starts the fade-in, which begins at FadeOutAlpha, 0.2.
            EngineLoop.Frame(0.0001f);
            Near(0.2f, fade.CanvasGroup.alpha);
            Run(0.5f);
            // Halfway through the 1-second fade the ease has covered three quarters of the 0.8
            // rise: 0.2 + 0.6 = 0.8.
            Near(0.2f + 0.8f * 0.75f, fade.CanvasGroup.alpha);
            Assert.True(fade.IsPlaying());
            Run(0.5f);
            // The complete listener fires after the specific in event; the automatic fade-out has
            // not finished yet.
            Assert.Equal(new[] { "in", "complete" }, log);
            Near(1f, fade.CanvasGroup.alpha, 0.0001f);
            Run(0.12f);
            // The automatic fade-out ends within 0.12 s, raising out and then complete, and
            // DisableAfterOut deactivates the object.
            Assert.Equal(new[] { "in", "complete", "out", "complete" }, log);
            Near(0.2f, fade.CanvasGroup.alpha, 0.0001f);
            Assert.False(fade.gameObject.activeSelf);
            Assert.True(fade.IsComplete());
        }

        [Fact]
        public void FadeInOut_ImageFadesInOnEnableAndOutFromCurrentAlpha()
        {
            var log = new List<string>();
            var fade = Make<UiTweenFadeInOut>();
            fade.Image = fade.gameObject.AddComponent<Image>();
            fade.FadeInEase = Ease.Linear;
            fade.FadeOutEase = Ease.Linear;
            fade.InCompleteEvent = Counting(log, "in");
            fade.OutCompleteEvent = Counting(log, "out");
            Run(0.1f);
            // The fade-in starts on enable from 0; reaching 0.5 at 0.1 s on a linear ease means
            // 0.2 s for the full rise.
            Near(0.5f, fade.Image.color.a);
            fade.Out();
            Run(0.06f);
            // Fading out from the current 0.5 drops 0.3 in 0.06 s, 5 per second, so zero comes
            // 0.04 s later, inside the next 0.06 s.
            Near(0.2f, fade.Image.color.a);
            Run(0.06f);
            Near(0f, fade.Image.color.a, 0.0001f);
            // The interrupted fade-in never completed, so only out is logged, and the object stays
            // active because DisableAfterOut was not set.
            Assert.Equal(new[] { "out" }, log);
            Assert.True(fade.gameObject.activeSelf);

            fade.gameObject.SetActive(false);
            // Re-enabling fades in again from 0, which at 5 per second needs 0.2 s, within the
            // 0.22 s run.
            fade.gameObject.SetActive(true);
            Run(0.22f);
            Near(1f, fade.Image.color.a, 0.0001f);
            Assert.Equal(new[] { "out", "in" }, log);
        }

        [Fact]
        public void ScaleInOut_AppliesDataOnEnableAndCompletesAtOnceWhenThere()
        {
            var log = new List<string>();
            var scale = Scaler(1f);
            var data = ScriptableObject.CreateInstance<UiTweenScaleInOutData>();
            data.InScale = Vector3.one * 3;
            data.InDuration = 0.5f;
            data.OutScale = Vector3.zero;
            data.OutDuration = 0.2f;
            scale.Data = data;
            scale.InOnEnable = true;
            scale.InCompleteEvent = Counting(log, "in");
            scale.OutCompleteEvent = Counting(log, "out");

            Run(0.6f);
            // By the end of the run the Data values have replaced the fields: OutScale reads zero
            // and In has reached 3 within its 0.5 s.
            Assert.Equal(Vector3.zero, scale.OutScale);
            Near(Vector3.one * 3, scale.transform.localScale, 0.0001f);
            scale.In();
            // In while already at the In scale completes at once without a tween, adding the
            // second in.
            Assert.Equal(new[] { "in", "in" }, log);
            scale.Out();
            Run(0.1f);
            // 0.1 s into the 0.2 s Out the tween still runs; 0.12 s more brings it to zero, and a
            // further Out completes at once.
            Assert.True(scale.IsPlaying());
            Run(0.12f);
            Near(Vector3.zero, scale.transform.localScale, 0.0001f);
            scale.Out();
            Assert.Equal(new[] { "in", "in", "out", "out" }, log);
            // In right after Out, still at the In scale: the Out tween stops.
            scale.In();
            Run(0.6f);
            scale.Out();
            scale.In();
            Run(0.3f);
            Near(Vector3.one * 3, scale.transform.localScale, 0.0001f);
            // The last two ins come from the 0.6 s run and from In completing at once at scale 3;
            // no third out appears because the stopped Out never completed.
            Assert.Equal(new[] { "in", "in", "out", "out", "in", "in" }, log);
        }

        [Fact]
        public void PosInOut_JumpsToOutPreOnlyWhenResting()
        {
            var pos = Make<UiTweenPosInOut>();
            pos.Transform = pos.transform;
            pos.OutPrePosition = new Vector3(-10, 0, 0);
            pos.OutPostPosition = new Vector3(10, 0, 0);
            EngineLoop.Frames(10, 0.015f);
            // Ten frames of 0.015 s put the enable tween 0.15 s along, halfway from OutPrePosition
            // at -10 to zero.
            Near(new Vector3(-5, 0, 0), pos.transform.localPosition, 0.1f);
            Run(0.2f);
            Near(Vector3.zero, pos.transform.localPosition, 0.0001f);
            pos.Out();
            Run(0.1f);
            Near(new Vector3(2.5f, 0, 0), pos.transform.localPosition, 0.1f);
            pos.In();
            EngineLoop.Frame(0.0001f);
            // Caught mid-move, In starts from the current position instead of jumping to
            // OutPrePosition.
            Near(new Vector3(2.5f, 0, 0), pos.transform.localPosition, 0.1f);
            Run(0.32f);
            Near(Vector3.zero, pos.transform.localPosition, 0.0001f);

            // This variant moves anchoredPosition3D, and with InOnEnable off it stays still until
            // Out is called.
            var rect = new GameObject("rect", typeof(RectTransform)).AddComponent<UiTweenPosInOut>();
            rect.InOnEnable = false;
            rect.UseAnchorPosition = true;
            rect.Transform = rect.transform;
            rect.InPosition = new Vector3(0, 5, 0);
            rect.OutPostPosition = new Vector3(0, -5, 0);
            rect.OutPrePosition = new Vector3(0, 20, 0);
            rect.Out();
            Run(0.22f);
            Near(new Vector3(0, -5, 0), ((RectTransform)rect.transform).anchoredPosition3D, 0.0001f);
            rect.In();
            // Resting at the out position, In jumps to OutPrePosition before any frame runs, then
            // travels to InPosition.
            Near(new Vector3(0, 20, 0), ((RectTransform)rect.transform).anchoredPosition3D, 0.0001f);
            Run(0.32f);
            Near(new Vector3(0, 5, 0), ((RectTransform)rect.transform).anchoredPosition3D, 0.0001f);
            Assert.True(rect.IsComplete());
        }

        [Fact]
        public void RotateLoop_TurnsPausesOnOutAndResumesOnIn()
        {
            var rotate = Make<UiTweenRotateLoop>();
            rotate.Transform = rotate.transform;
            rotate.LoopDurationInSec = 4f;
            int completions = 0;
            rotate.AddOnCompleteListener(() => completions++);
            Run(1f);
            Near(90f, rotate.transform.localEulerAngles.z, 0.5f);
            // A 4-second loop turns 90 degrees per second, and the complete listener has already
            // fired once, short of a full turn.
            Assert.True(rotate.IsComplete() && completions == 1);
            rotate.Out();
            Run(1f);
            Near(90f, rotate.transform.localEulerAngles.z, 0.5f);
            Assert.True(rotate.IsKilled());
            rotate.In();
            Run(6f);
            // In resumes from 90: six seconds add 540 degrees, 630 in all, which localEulerAngles
            // reports as 270.
            Near(270f, rotate.transform.localEulerAngles.z, 0.5f);
            Assert.Equal(2, completions);
        }

        [Fact]
        public void ListHelpers_SkipExemptedTweens()
        {
            var a = Scaler();
            var b = Scaler();
            var c = Scaler();
            var tweens = new List<UiTween> { a, b, c };
            // The scale tweens start at 1; the exempt tween b stays there while a and c grow to 2.
            UiTween.InExcept(tweens, b, 0.1f);
            Run(0.12f);
            Assert.Equal(new[] { 2f, 1f, 2f }, new[] { a.transform.localScale.x, b.transform.localScale.x, c.transform.localScale.x });
            UiTween.OutExcept(tweens, new List<UiTween> { a }, 0.1f);
            Run(0.12f);
            Assert.Equal(new[] { 2f, 0.5f, 0.5f }, new[] { a.transform.localScale.x, b.transform.localScale.x, c.transform.localScale.x });
            // A null exempt list exempts nothing, so all three end at 2.
            UiTween.InExcept(tweens, (IList<UiTween>)null, 0.1f);
            Run(0.12f);
            Assert.Equal(new[] { 2f, 2f, 2f }, new[] { a.transform.localScale.x, b.transform.localScale.x, c.transform.localScale.x });
            UiTween.Out(tweens, 1f);
            Run(0.5f);
            // Kill comes half a second into the 1-second Out call, yet every scale still reads
            // exactly 2 afterward.
            UiTween.Kill(tweens);
            Run(0.5f);
            Assert.Equal(new[] { 2f, 2f, 2f }, new[] { a.transform.localScale.x, b.transform.localScale.x, c.transform.localScale.x });
            UiTween.OutExcept(tweens, c, 0.1f);
            // In with a null list changes nothing, so only the OutExcept call above moves a and b.
            UiTween.In(null);
            Run(0.12f);
            Assert.Equal(new[] { 0.5f, 0.5f, 2f }, new[] { a.transform.localScale.x, b.transform.localScale.x, c.transform.localScale.x });
        }
    }
}
