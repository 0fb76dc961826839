// Stand-in for DOTween (DG.Tweening): the tweens the scripts start (DOTween.To on a float setter,
// Transform.DOMove, DOKill) with delay, ease, OnComplete and Kill. Tweens advance in the engine's
// player loop: a DontDestroyOnLoad GameObject whose component steps them by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad }

    public class Tweener
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Func<Action<float>> begin;
        internal bool active = true;
        Action<float> _apply;

        /// <summary>Advances by dt; returns true when the tween has reached its end.</summary>
        internal bool Step(float dt)
        {
            if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
            if (_apply == null) _apply = begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            _apply(ease == Ease.Linear ? t : t * (2 - t));
            return t >= 1;
        }

        internal void Finish()
        {
            active = false;
            if (onComplete != null) onComplete();
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> _tweens = new List<Tweener>();
        static DOTweenComponent _runner;

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            // The setter delegate's Target (for an instance method, its object) becomes the
            // tween's target. DOKill on that component then kills the tween, and the tween stops
            // once that Unity object is destroyed; the library's DOTween.To sets no target.
            return Add(new Tweener { target = setter.Target, duration = duration, begin = () => v => setter(startValue + (endValue - startValue) * v) });
        }

        internal static Tweener Add(Tweener tween)
        {
            if (_runner == null)
            {
                _tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenComponent>();
            }
            _tweens.Add(tween);
            return tween;
        }

        internal static void Update(float dt)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.active) continue;
                var obj = tween.target as UnityEngine.Object;
                if (tween.target is UnityEngine.Object && obj == null) tween.active = false;
                else if (tween.Step(dt)) tween.Finish();
            }
            _tweens.RemoveAll(t => !t.active);
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (var tween in _tweens.ToArray())
                if (tween.active && tween.target == target) { count++; tween.Kill(complete); }
            return count;
        }
    }

    /// <summary>The runner that steps every active tween once per frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(Time.deltaTime); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener { if (t != null) t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tweener { if (t != null) t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tweener { if (t != null) t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tweener t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (!complete) { t.active = false; return; }
            t.delay = 0;
            t.Step(float.PositiveInfinity);
            t.Finish();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored; in the library it rounds the moved values to whole
            // numbers.
            return DOTween.Add(new Tweener { target = target, duration = duration, begin = () =>
            {
                Vector3 start = target.position;
                return v => target.position = start + (endValue - start) * v;
            } });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
