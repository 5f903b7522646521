// Stands in for DOTween (DG.Tweening): tweens advanced by the stand-in frame loop, with eases, delay, loops,
// OnComplete, Kill/Complete, and the shortcut extensions the game calls (DOKill/DOComplete act by target).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, InCirc, InExpo, InBack, OutQuad, OutBack, OutBounce, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast }

    public class Tween
    {
        internal readonly Object target;
        private readonly float _duration;
        private readonly Action _startup;
        private readonly Action<float> _apply;
        private float _delay, _elapsed;
        private int _loops = 1;
        private LoopType _loopType;
        private Func<float, float> _ease = Eases.Of(Ease.OutQuad);
        private TweenCallback _onComplete;
        private bool _started;
        internal bool active = true;

        internal Tween(Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            _duration = duration;
            _startup = startup;
            _apply = apply;
            Tweens.Add(this);
        }

        public Tween SetEase(Ease ease) { _ease = Eases.Of(ease); return this; }
        public Tween SetEase(AnimationCurve curve) { _ease = curve.Evaluate; return this; }
        public Tween SetDelay(float delay) { _delay = delay; return this; }
        public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart) { _loops = loops; _loopType = loopType; return this; }
        public Tween OnComplete(TweenCallback action) { _onComplete = action; return this; }

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            active = false;
        }

        public void Complete()
        {
            if (!active) return;
            if (target == null) { active = false; return; }
            Finish();
        }

        internal void Advance(float dt)
        {
            if (target == null) { active = false; return; }
            _elapsed += dt;
            if (_elapsed < _delay) return;
            var pos = _elapsed - _delay;
            if (_loops >= 0 && pos >= _duration * Math.Max(_loops, 1)) Finish();
            else Goto(pos);
        }

        private void Finish()
        {
            Goto(_loops < 0 ? _duration : _duration * Math.Max(_loops, 1));
            active = false;
            if (_onComplete == null) return;
            try { _onComplete(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        private void Goto(float pos)
        {
            if (!_started) { _started = true; _startup(); }
            int loop;
            float local;
            if (_duration <= 0) { loop = Math.Max(_loops, 1) - 1; local = 1; }
            else
            {
                loop = (int)(pos / _duration);
                local = pos / _duration - loop;
                if (loop > 0 && local == 0 || _loops >= 0 && loop >= Math.Max(_loops, 1)) { loop--; local = 1; }
            }
            _apply(_ease(_loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - local : local));
        }
    }

    internal static class Tweens
    {
        private static readonly List<Tween> Active = new List<Tween>();

        /// <summary>
        /// Tweens advance just before LateUpdate, after every Update has run; DOTween moves default
        /// tweens during its own Update.
        /// </summary>
        static Tweens() { StandInEngine.BeforeLateUpdate += Update; }

        internal static void Add(Tween t) => Active.Add(t);

        private static void Update()
        {
            foreach (var t in Active.ToArray())
                if (t.active) t.Advance(Time.deltaTime);
            Active.RemoveAll(t => !t.active);
        }

        internal static List<Tween> Of(Object target) => Active.Where(t => t.active && ReferenceEquals(t.target, target)).ToList();

        internal static Tween Make<T>(Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var start = default(T);
            return new Tween(target, duration, () => start = get(), k => set(lerp(start, end, k)));
        }

        internal static Tween Float(Object target, Func<float> get, Action<float> set, float end, float duration) =>
            Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k);

        internal static Tween Vector(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            Make(target, get, set, end, duration, (a, b, k) => a + (b - a) * k);

        internal static Tween Color(Object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            Make(target, get, set, end, duration, (a, b, k) => a * (1 - k) + b * k);

        // Turns from a towards b the shortest way, k of the whole turn (k beyond 0..1 overshoots).
        internal static Quaternion Turn(Quaternion a, Quaternion b, float k)
        {
            if (k == 1) return b;
            var r = b * Quaternion.Inverse(a);
            if (r.w < 0) r = new Quaternion(-r.x, -r.y, -r.z, -r.w);
            var sin = MathF.Sqrt(Math.Max(0, 1 - r.w * r.w));
            if (sin < 1e-6f) return a;
            var angle = 2 * MathF.Acos(Math.Min(1, r.w)) * Mathf.Rad2Deg;
            return Quaternion.AngleAxis(angle * k, new Vector3(r.x / sin, r.y / sin, r.z / sin)) * a;
        }
    }

    internal static class Eases
    {
        private const float S = 1.70158f;

        internal static Func<float, float> Of(Ease e) => e switch
        {
            Ease.Linear => t => t,
            Ease.InSine => t => 1 - MathF.Cos(t * MathF.PI / 2),
            Ease.InCirc => t => 1 - MathF.Sqrt(Math.Max(0, 1 - t * t)),
            Ease.InExpo => t => t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1)),
            Ease.InBack => t => t * t * ((S + 1) * t - S),
            Ease.OutBack => t => { var u = t - 1; return u * u * ((S + 1) * u + S) + 1; },
            Ease.OutBounce => Bounce,
            Ease.OutElastic => t => t <= 0 ? 0 : t >= 1 ? 1 : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3) + 1,
            _ => t => t * (2 - t)
        };

        private static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Object target, bool complete = false)
        {
            var list = Tweens.Of(target);
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        public static int DOComplete(this Object target)
        {
            var list = Tweens.Of(target);
            foreach (var t in list) t.Complete();
            return list.Count;
        }

        public static Tween DOMove(this Transform t, Vector3 end, float duration) =>
            Tweens.Vector(t, () => t.position, v => t.position = v, end, duration);

        public static Tween DOMoveX(this Transform t, float end, float duration) =>
            Tweens.Float(t, () => t.position.x, v => { var p = t.position; p.x = v; t.position = p; }, end, duration);

        public static Tween DOMoveY(this Transform t, float end, float duration) =>
            Tweens.Float(t, () => t.position.y, v => { var p = t.position; p.y = v; t.position = p; }, end, duration);

        public static Tween DOLocalMove(this Transform t, Vector3 end, float duration) =>
            Tweens.Vector(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        public static Tween DOLocalMoveX(this Transform t, float end, float duration) =>
            Tweens.Float(t, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, end, duration);

        public static Tween DORotate(this Transform t, Vector3 endEuler, float duration, RotateMode mode = RotateMode.Fast) =>
            Tweens.Make(t, () => t.rotation, q => t.rotation = q, Quaternion.Euler(endEuler), duration, Tweens.Turn);

        public static Tween DOScale(this Transform t, Vector3 end, float duration) =>
            Tweens.Vector(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static Tween DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tween DOScaleX(this Transform t, float end, float duration) =>
            Tweens.Float(t, () => t.localScale.x, v => { var s = t.localScale; s.x = v; t.localScale = s; }, end, duration);

        public static Tween DOColor(this Graphic g, Color end, float duration) =>
            Tweens.Color(g, () => g.color, c => g.color = c, end, duration);

        public static Tween DOFade(this CanvasGroup g, float end, float duration) =>
            Tweens.Float(g, () => g.alpha, a => g.alpha = a, end, duration);
    }
}
