// Stands in for DOTween's hidden "[DOTween]" object: a runner that updates every tween once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Tweener tween)
        {
            // Made on the first tween, kept across scene loads; made again after the player resets.
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                // A tween whose target was destroyed is dropped without its OnComplete.
                if (tween.Target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                if (tween.Apply == null)
                {
                    tween.Apply = tween.Startup();
                }
                tween.Elapsed += Time.deltaTime;
                float t = tween.Duration <= 0 ? 1 : Mathf.Min(tween.Elapsed / tween.Duration, 1);
                tween.Apply(t);
                if (t >= 1)
                {
                    tweens.Remove(tween);
                    if (tween.Completed != null)
                    {
                        tween.Completed();
                    }
                }
            }
        }
    }
}
