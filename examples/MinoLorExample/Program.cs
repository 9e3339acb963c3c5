// The library's example: does the engine's part (creates a small scene, runs frames) and prints
// what the components did.
using System;
using MinoLor;
using MinoLor.Tweening;
using UnityEngine;

var mover = new GameObject("Mover").AddComponent<SimpleMove>();
mover.DeltaPos = new Vector3(2, 0, 0);
mover.Move = true;

var spinner = new GameObject("Spinner").AddComponent<SimpleRotateLoop>();
spinner.Target = spinner.transform;
spinner.LocalAxis = Vector3.forward;
spinner.LoopDurationInSec = 4f;

var panel = new GameObject("Panel", typeof(RectTransform));
var group = panel.AddComponent<CanvasGroup>();
var fade = panel.AddComponent<UiTweenFadeInOut>();
fade.CanvasGroup = group;
fade.FadeInDuration = 1f;

for (int frame = 1; frame <= 60; frame++)
{
    EngineLoop.Frame(1f / 30f);
    if (frame % 10 == 0)
        Console.WriteLine($"t={Time.time:0.00}s  mover={mover.transform.position}  spinner z={spinner.transform.localEulerAngles.z:0.0}  panel alpha={group.alpha:0.00}");
}
