// Stand-in for the DOTween plugin (DG.Tweening): DOScale on a Transform, SetEase, SetId, the
// onComplete field and DOTween.Kill by id. A tween starts on the next frame, moves the scale
// linearly to the end value over its duration in game time, then calls onComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object id;
        internal bool killed;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        /// <summary>
        /// Matches only ids set by SetId and ignores complete, unlike DOTween, which also matches
        /// tween targets and, when complete is true, completes tweens before killing them.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (Equals(t.id, targetOrId))
                {
                    t.killed = true;
                    active.Remove(t);
                    count++;
                }
            }
            return count;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener();
            DOTween.active.Add(tween);
            bool started = false;
            Vector3 from = endValue;
            float time = 0;
            SdkLoop.Add(dt =>
            {
                if (tween.killed || target == null)
                    return false;
                if (!started)
                {
                    started = true;
                    from = target.localScale;
                }
                else
                {
                    time += dt;
                }
                float k = duration <= 0 || time >= duration ? 1 : time / duration;
                target.localScale = new Vector3(from.x + (endValue.x - from.x) * k,
                    from.y + (endValue.y - from.y) * k, from.z + (endValue.z - from.z) * k);
                if (k < 1)
                    return true;
                DOTween.active.Remove(tween);
                if (tween.onComplete != null)
                    tween.onComplete();
                return false;
            });
            return tween;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease is ignored, so scaling here is always linear, unlike DOTween, which applies the
        /// chosen easing.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }
    }
}
