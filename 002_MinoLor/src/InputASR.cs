using System;
using UnityEngine;

namespace MinoLor
{
    /// <summary>
    /// Attack / sustain / release envelope of an on/off input: while On, Value rises to
    /// SustainValue within AttackTime seconds and stays there; when off, it falls back to
    /// ReleaseValue within ReleaseTime seconds. A time of 0 jumps at once.
    /// </summary>
    public class InputASR
    {
        public float AttackTime;
        public float SustainValue;
        public float ReleaseTime;
        public float ReleaseValue;

        public bool On;
        public float Value { get; protected set; }

        /// <summary>
        /// On, or still releasing.
        /// </summary>
        public bool IsActive => On || Value != ReleaseValue;

        public InputASR(float attackTime, float sustainValue, float releaseTime, float releaseValue)
        {
            AttackTime = attackTime;
            SustainValue = sustainValue;
            ReleaseTime = releaseTime;
            ReleaseValue = releaseValue;
            Value = releaseValue;
        }

        /// <summary>
        /// Advances the envelope by the frame's Time.deltaTime.
        /// </summary>
        public void Update()
        {
            float target = On ? SustainValue : ReleaseValue;
            float duration = On ? AttackTime : ReleaseTime;
            float step = duration > 0f ? Math.Abs(SustainValue - ReleaseValue) * Time.deltaTime / duration : float.PositiveInfinity;
            Value = Value < target ? Math.Min(Value + step, target) : Math.Max(Value - step, target);
        }
    }
}
