// Stand-in for the DOTween package (DG.Tweening): not the package itself; only the members this game calls, written from its callers.
// Tweens are linear, play at once when created, advance with the engine's scaled frame time and are killed when complete unless looping.

using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal bool playing = true;
        internal bool killed;
        internal bool nested;      // appended to a sequence, which alone drives it
        internal int loops = 1;    // -1: forever
        private int _completedLoops;
        private float _position;   // time into the current loop

        /// <summary>Duration of one loop.</summary>
        internal abstract float Duration { get; }

        /// <summary>Moves the tween from position 'from' to 'to' (from &lt;= to) within one loop.</summary>
        internal abstract void Goto(float from, float to);

        /// <summary>Puts every value back to where the tween started, for a new loop.</summary>
        internal abstract void Rewind();

        internal void Kill()
        {
            killed = true;
            playing = false;
            DOTween.s_tweens.Remove(this);
        }

        internal void Advance(float deltaTime)
        {
            if (killed || !playing || nested) return;
            float duration = Duration;
            float target = _position + deltaTime;
            while (target >= duration)
            {
                Goto(_position, duration);
                _completedLoops++;
                if (loops != -1 && _completedLoops >= loops)
                {
                    Kill();
                    return;
                }
                if (duration <= 0f)
                {
                    _position = 0f;
                    return; // an endless zero-length tween stays at its end
                }
                target -= duration;
                _position = 0f;
                Rewind();
            }
            Goto(_position, target);
            _position = target;
        }
    }

    public class Tweener : Tween
    {
        private readonly DOGetter<float> _getter;
        private readonly DOSetter<float> _setter;
        private readonly float _endValue;
        private readonly float _duration;
        private float _startValue;
        private bool _started;

        internal Tweener(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = duration > 0f ? duration : 0f;
        }

        internal override float Duration => _duration;

        internal override void Goto(float from, float to)
        {
            // The start value is read when the tween first runs, as DOTween does.
            if (!_started)
            {
                _started = true;
                _startValue = _getter();
            }
            float t = _duration <= 0f ? 1f : Clamp01(to / _duration);
            _setter(_startValue + (_endValue - _startValue) * t);
        }

        internal override void Rewind()
        {
            if (_started) _setter(_startValue);
        }

        private static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _children = new List<Tween>();
        private readonly List<float> _starts = new List<float>();
        private float _duration;

        internal Sequence() { }

        internal override float Duration => _duration;

        /// <summary>Adds a tween to play after everything already in the sequence; the sequence drives it from now on.</summary>
        public Sequence Append(Tween t)
        {
            if (t == null || t.killed || t.nested || t == this) return this;
            DOTween.s_tweens.Remove(t);
            t.nested = true;
            _children.Add(t);
            _starts.Add(_duration);
            _duration += t.Duration;
            return this;
        }

        internal override void Goto(float from, float to)
        {
            for (int i = 0; i < _children.Count; i++)
            {
                float start = _starts[i], childDuration = _children[i].Duration;
                if (to < start) break;
                if (start + childDuration < from) continue; // already finished earlier
                float childTo = to - start < childDuration ? to - start : childDuration;
                _children[i].Goto(from > start ? from - start : 0f, childTo);
            }
        }

        internal override void Rewind()
        {
            for (int i = _children.Count - 1; i >= 0; i--) _children[i].Rewind();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            s_tweens.Add(sequence);
            return sequence;
        }

        /// <summary>Moves a float from the getter's value when the tween starts to endValue over duration seconds, linearly.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var tweener = new Tweener(getter, setter, endValue, duration);
            s_tweens.Add(tweener);
            return tweener;
        }

        /// <summary>Engine, every frame after Update: advances every playing tween by the scaled frame time.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in s_tweens.ToArray()) t.Advance(deltaTime);
        }

        /// <summary>Engine, between runs: drops every tween.</summary>
        internal static void Reset()
        {
            s_tweens.Clear();
        }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.playing && !t.killed;
        }

        /// <summary>Plays or resumes a paused tween; a killed or nested tween is left as it is.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && !t.nested) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && !t.nested) t.playing = false;
            return t;
        }

        /// <summary>Stops the tween for good; it no longer advances.</summary>
        public static void Kill(this Tween t)
        {
            if (t != null && !t.nested) t.Kill();
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Loops the tween (-1: forever), each loop restarting from the start.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.killed) t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }
    }
}
