// Stand-in for DOTween (DG.Tweening), not its code: the linear tweens the game asks for, ticked by
// the engine stand-in's PlayerLoop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options { struct FloatOptions { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1, loopsDone;
        internal Func<Action<float>> begin;
        internal TweenCallback onStepComplete, onComplete;
        internal bool killed;
        Action<float> apply;

        // advances the tween; false once it is done
        internal virtual bool tick(float dt)
        {
            if (killed) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            apply ??= begin();
            float t = elapsed - delay - loopsDone * duration;
            if (t < duration)
            {
                // Progress is applied linearly here, while DOTween eases with OutQuad unless told
                // otherwise.
                apply(t / duration);
                return true;
            }
            apply(1f);
            loopsDone++;
            onStepComplete?.Invoke();
            // SetLoops(-1) ends after one pass in this stub, whereas DOTween loops forever.
            if (loopsDone < loops)
            {
                apply(0f);
                return true;
            }
            onComplete?.Invoke();
            return false;
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        List<Tween> children = new List<Tween>();

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence Append(Tween t)
        {
            DOTween.running.Remove(t);
            t.delay = duration;
            duration += t.duration;
            children.Add(t);
            return this;
        }

        internal override bool tick(float dt)
        {
            if (killed) return false;
            children.RemoveAll(c => !c.tick(dt));
            // A Sequence here ends when its last child does. Trailing AppendInterval time is not
            // waited, and the sequence's own loops and delay are ignored; DOTween plays the full
            // duration and honours them.
            if (children.Count > 0) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> running = new List<Tween>();

        public static Sequence Sequence() => add(new Sequence());

        internal static T add<T>(T t) where T : Tween
        {
            running.Add(t);
            return t;
        }

        internal static void tick(float dt)
        {
            foreach (Tween t in running.ToList())
                if (!t.tick(dt)) running.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            tween(target, duration, () => { Vector3 from = target.position; return t => target.position = from + (endValue - from) * t; });

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            tween(target, duration, () => { Vector3 from = target.position; return t => target.position = new Vector3(from.x, from.y + (endValue - from.y) * t, from.z); });

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            tween(target, duration, () => { float from = target.color.a; return t => target.color.a = from + (endValue - from) * t; });

        public static void DOKill(this Component target)
        {
            foreach (Tween t in DOTween.running.Where(t => t.target == target)) t.killed = true;
        }

        static Tweener tween(object target, float duration, Func<Action<float>> begin) =>
            DOTween.add(new Tweener { target = target, duration = duration, begin = begin });
    }
}
