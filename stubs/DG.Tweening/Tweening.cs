// Replacement for DOTween (DG.Tweening): tweens of a float over frames, run by a hidden runner.
// As DOTween's defaults: advanced by the scaled Time.deltaTime in Update, eased OutQuad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        internal bool done;

        /// <summary>
        /// Kill takes no complete flag here, unlike DOTween's Kill(bool complete = false), so
        /// killing a tween never jumps it to its end value or fires OnComplete.
        /// </summary>
        public void Kill()
        {
            done = true;
        }

        internal abstract void Advance(float deltaTime);
    }

    public class Tweener : Tween
    {
        private readonly float from;
        private readonly float to;
        private readonly float duration;
        private readonly TweenCallback<float> setter;
        private readonly Object target;
        private float elapsed;

        internal Tweener(float from, float to, float duration, TweenCallback<float> setter, Object target)
        {
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.setter = setter;
            this.target = target;
            TweenRunner.Add(this);
        }

        internal override void Advance(float deltaTime)
        {
            if ((object)target != null && target == null)
            {
                Kill();
                return;
            }
            elapsed += deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            // The ease is always OutQuad here, where DOTween lets each tween change it: at t = 0.5
            // the value is 75% of the way.
            setter(from + (to - from) * (1f - (1f - t) * (1f - t)));
            if (t >= 1f && !done)
            {
                done = true;
                onComplete?.Invoke();
            }
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(from, to, duration, onVirtualUpdate, null);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(target.color.a, endValue, duration, a => target.color.a = a, target);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>Advances the live tweens each frame; a tween whose callback throws is logged and killed.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (tween.done)
                {
                    continue;
                }
                try
                {
                    tween.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.Kill();
                }
            }
            tweens.RemoveAll(t => t.done);
        }
    }
}
