// Stands in for DOTween's Tween, Tweener, TweenCallback and TweenSettingsExtensions.OnComplete.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// One value moving to its end over Duration seconds of the player's time. The start value is
    /// read on the tween's first update, as DOTween does; OnComplete runs once the end is reached.
    /// </summary>
    public class Tween
    {
        internal UnityEngine.Object Target;
        internal float Duration;
        internal float Elapsed;
        internal Func<Action<float>> Startup;
        internal Action<float> Apply;
        internal TweenCallback Completed;
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            Target = target;
            Duration = duration;
            Startup = startup;
        }

        /// <summary>
        /// DOTween's default ease (OutQuad) from start to end at position t in 0..1, rounded to
        /// whole numbers when snapping.
        /// </summary>
        internal static float Value(float start, float end, float t, bool snapping)
        {
            float v = start + (end - start) * t * (2 - t);
            return snapping ? Mathf.RoundToInt(v) : v;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.Completed = action;
            return t;
        }
    }
}
