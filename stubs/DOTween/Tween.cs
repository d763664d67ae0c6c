// Stand-in for DOTween: Tween, Tweener and Sequence, which move their targets over time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, delayLeft, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool autoKill = true, unscaled, playing = true, backwards, started, completed, killed;
        internal TweenCallback onComplete, onUpdate;

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal bool TargetGone => target is UnityEngine.Object o && o == null;
        internal abstract void Startup();
        internal abstract void Apply(float pos);
        internal virtual void Rewound() { }

        float Pos(float e)
        {
            if (duration <= 0) return 0;
            bool end = e >= Full;
            int k = end ? loops - 1 : (int)(e / duration);
            float p = end ? duration : e - k * duration;
            return loopType == LoopType.Yoyo && k % 2 == 1 ? duration - p : p;
        }

        internal void Goto(float to)
        {
            if (!started) { started = true; Startup(); }
            if (to > Full) to = Full;
            if (to < elapsed) { Rewind(to); return; }
            if (duration > 0)
                for (int k = (int)(elapsed / duration); k < (int)(to / duration) && (k + 1) * duration < Full && !killed; k++)
                {
                    Apply(loopType == LoopType.Yoyo && k % 2 == 1 ? 0 : duration);
                    if (loopType == LoopType.Restart) Rewound();
                }
            elapsed = to;
            completed = to >= Full;
            Apply(Pos(to));
            if (killed) return;
            onUpdate?.Invoke();
            if (completed) onComplete?.Invoke();
        }

        internal void Rewind(float to)
        {
            completed = false;
            elapsed = to;
            Apply(Pos(to));
        }

        internal void Step(float dt)
        {
            if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return; dt = -delayLeft; delayLeft = 0; }
            if (backwards)
            {
                if (started && elapsed > 0) Rewind(Math.Max(0, elapsed - dt)); else playing = false;
                return;
            }
            if (completed) return;
            Goto(elapsed + dt);
            if (completed && autoKill) Kill(false);
        }

        internal void Restart()
        {
            if (killed) return;
            if (started) { Rewind(0); Rewound(); }
            delayLeft = delay;
            backwards = false;
            playing = true;
        }

        internal void Kill(bool complete)
        {
            if (killed) return;
            if (complete && loops >= 0 && !completed) Goto(Full);
            killed = true;
            DOTween.tweens.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { ease = Ease.OutQuad; }
        internal abstract void SetFrom();
    }

    sealed class Tw<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        T from, to;

        internal Tw(object target, Func<T> get, Action<T> set, T to, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.get = get; this.set = set; this.to = to; this.duration = duration; this.lerp = lerp;
        }

        internal override void Startup() => from = get();
        internal override void Apply(float p) => set(lerp(from, to, duration > 0 ? Lerp.Curve(ease, p / duration) : completed ? 1 : 0));
        internal override void SetFrom()
        {
            T cur = get();
            from = to; to = cur; started = true;
            set(from);
        }
    }

    public sealed class Sequence : Tween
    {
        struct Item { public float start; public Tween t; public TweenCallback cb; }
        readonly List<Item> items = new List<Item>();
        float last = -1, lastPos;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Add(duration, t);
        /// <summary>
        /// Only Add sets lastPos here, so a Join after AppendInterval or a callback still starts
        /// where the last tween was added; DOTween joins at the last tween, callback or interval.
        /// </summary>
        public Sequence Join(Tween t) => Add(lastPos, t);
        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);
        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Put(new Item { start = atPosition, cb = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        Sequence Add(float at, Tween t)
        {
            DOTween.tweens.Remove(t);
            if (t.loops < 0) t.loops = 1;
            lastPos = at;
            Put(new Item { start = at + t.delay, t = t });
            duration = Math.Max(duration, at + t.delay + t.Full);
            return this;
        }

        void Put(Item it)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].start > it.start) i--;
            items.Insert(i, it);
        }

        internal override void Startup() { }
        internal override void Rewound() { RewindChildren(-1); last = -1; }

        void RewindChildren(float ep)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var it = items[i];
                if (it.t != null && it.t.started && ep < it.start + it.t.Full) it.t.Rewind(Math.Max(0, ep - it.start));
            }
        }

        internal override void Apply(float p)
        {
            float ep = duration > 0 ? duration * Lerp.Curve(ease, p / duration) : p;
            if (ep < last) RewindChildren(ep);
            foreach (var it in items.ToArray())
            {
                if (killed) return;
                if (it.t == null) { if (last < it.start && it.start <= ep) it.cb(); }
                else if (it.start <= ep && !it.t.completed)
                {
                    if (it.t.TargetGone) { Kill(false); return; }
                    it.t.Goto(Math.Min(ep - it.start, it.t.Full));
                }
            }
            last = ep;
        }
    }
}
