/*
 * Small extension helpers for lists, queues, arrays, strings, transforms, UI graphics and audio
 * sources. Each transform or graphic setter reads the whole struct, changes one component and
 * writes it back, because these properties hand back value-type copies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoLor
{
    public static class Extensions
    {
        public static void AddIfNotContained<T>(this IList<T> list, T item)
        {
            // Contains is a linear search, so each call makes one pass over the list.
            if (!list.Contains(item))
                list.Add(item);
        }

        /// <summary>
        /// Fisher-Yates shuffle in place with the engine's Random.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // The integer Random.Range leaves out its maximum, so j falls in 0..i. For 3
                // items, i is 2 and then 1, and j is drawn from 0..2 and then from 0..1.
                int j = Random.Range(0, i + 1);
                (list[i], list[j]) = (list[j], list[i]);
            }
        }

        public static T PickRandomFrom<T>(this IList<T> list)
        {
            // On an empty list this throws, because Random.Range(0, 0) returns 0 and index 0 is
            // out of range.
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Enqueues the item and dequeues the oldest ones until at most limit remain.
        /// </summary>
        public static void EnqueueWithLimit<T>(this Queue<T> queue, T item, int limit)
        {
            queue.Enqueue(item);
            // With a limit of 0 or less, the queue ends up empty, the new item included.
            while (queue.Count > limit)
                queue.Dequeue();
        }

        public static void SetLocalPositionY(this Transform transform, float y)
        {
            var position = transform.localPosition;
            position.y = y;
            transform.localPosition = position;
        }

        public static void SetLocalEulerAngleZ(this Transform transform, float z)
        {
            var angles = transform.localEulerAngles;
            angles.z = z;
            transform.localEulerAngles = angles;
        }

        public static void SetColorAlpha(this Graphic graphic, float alpha)
        {
            var color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }

        public static bool Contains<T>(this T[] array, T value)
        {
            return System.Array.IndexOf(array, value) >= 0;
        }

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// Seconds until the current clip ends at the current pitch. No clip means no time left.
        /// </summary>
        public static float TimeLeft(this AudioSource source)
        {
            if (source.clip == null)
                return 0f;

            // Example: a 10 s clip at 4 s with pitch -2 gives (10 - 4) / 2 = 3 s. Abs covers
            // reverse playback.
            return (source.clip.length - source.time) / Mathf.Abs(source.pitch);
        }
    }
}
