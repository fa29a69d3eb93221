/*
 * Keeps a list of curve animations, advancing each by the scaled frame time in OnUpdate and
 * passing its step one value per curve at the clamped normalized time. FireAndForget returns no
 * handle, so an added animation runs until it completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// Runs curve animations on game time: each frame a step gets the curves' values at the
    /// normalized time, the last call at exactly 1.
    /// </summary>
    public class AcAnimatorManager : Logic.JuicyManager<AcAnimatorManager>
    {
        private class CurveAnimation
        {
            public Action<float[], float> step;
            public float length;
            public AnimationCurve[] curves;
            public float time;
        }

        private readonly List<CurveAnimation> animations = new List<CurveAnimation>();

        public void FireAndForget(Action<float[], float> step, float length, params AnimationCurve[] curves)
        {
            animations.Add(new CurveAnimation { step = step, length = length, curves = curves });
        }

        public override void OnUpdate()
        {
            // Walked backwards so RemoveAt does not shift entries not yet visited. An animation
            // added from inside a step goes to the end of the list and first runs on the next
            // frame.
            for (int i = animations.Count - 1; i >= 0; i--)
            {
                CurveAnimation animation = animations[i];
                animation.time += Time.deltaTime;
                // A length of zero or less finishes on the first update. With length 0.5 and 0.6
                // elapsed, 1.2 is clamped to 1.
                float normalizedTime = animation.length > 0 ? Mathf.Min(animation.time / animation.length, 1f) : 1f;
                float[] values = new float[animation.curves.Length];
                for (int j = 0; j < values.Length; j++)
                {
                    values[j] = animation.curves[j].Evaluate(normalizedTime);
                }

                if (normalizedTime >= 1f)
                {
                    animations.RemoveAt(i);
                }

                animation.step(values, normalizedTime);
            }
        }
    }
}
