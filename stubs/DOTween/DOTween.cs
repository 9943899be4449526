// Stand-in for DOTween (DG.Tweening): tweens of one property over scaled time, run by a hidden updater.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens are advanced by a shared updater using scaled frame time. Each tween captures its
    /// start value once its delay has run out, then applies the eased progress, reverses direction
    /// on each Yoyo loop and calls OnComplete after its last loop.
    /// </summary>
    public enum Ease { Linear, InOutQuad, InCubic, OutBack, InBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public delegate void TweenCallback();

    public static class DOTween
    {
        static TweenUpdater updater;

        /// <summary>Kills every tween; no OnComplete is called.</summary>
        public static void Clear()
        {
            if (updater == null) return;
            foreach (var t in updater.tweens) t.alive = false;
            updater.tweens.Clear();
        }

        // The updater lives on a hidden DontDestroyOnLoad object, made again whenever it is gone.
        internal static void Add(Tween t)
        {
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<TweenUpdater>();
            }
            updater.tweens.Add(t);
        }
    }

    class TweenUpdater : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            // Tweens made during the pass (e.g. in OnComplete) start next frame.
            foreach (var t in tweens.ToArray()) t.Step(Time.deltaTime);
            tweens.RemoveAll(t => !t.alive);
        }
    }

    /// <summary>A running tween. Yielded itself it waits one frame, as any object does.</summary>
    public class Tween
    {
        internal bool alive = true;
        internal bool backwards;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        /// <summary>
        /// Left unset, this is Linear, the enum's first value, whereas DOTween's default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease;
        internal TweenCallback onComplete;
        readonly Object target;
        readonly Func<Action<float>> start; // captures the start value, returns the setter for progress 0..1
        Action<float> apply;

        internal Tween(Object target, float duration, Func<Action<float>> start)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
        }

        public CustomYieldInstruction WaitForCompletion() => new Completion(this);
        public bool IsPlaying() => alive;
        /// <summary>
        /// Unlike DOTween's Kill(bool complete = false), this takes no argument, so a tween cannot
        /// be completed on kill.
        /// </summary>
        public void Kill() => alive = false;

        internal void Step(float dt)
        {
            if (!alive) return;
            if (target == null) { alive = false; return; } // target destroyed: die quietly
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
            }
            if (apply == null) apply = start();
            elapsed += dt;
            while (elapsed >= duration && loops != 1 && duration > 0)
            {
                elapsed -= duration;
                if (loops > 1) loops--;
                if (loopType == LoopType.Yoyo) backwards = !backwards;
            }
            bool end = elapsed >= duration;
            float p = end ? 1 : elapsed / duration;
            apply(Eased(backwards ? 1 - p : p));
            if (end)
            {
                alive = false;
                onComplete?.Invoke();
            }
        }

        float Eased(float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
                case Ease.InCubic: return p * p * p;
                case Ease.OutBack: p -= 1; return 1 + (s + 1) * p * p * p + s * p * p;
                case Ease.InBack: return (s + 1) * p * p * p - s * p * p;
                default: return p;
            }
        }
    }

    class Completion : CustomYieldInstruction
    {
        readonly Tween tween;
        internal Completion(Tween tween) { this.tween = tween; }
        public override bool keepWaiting => tween.alive;
    }

    public class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Func<Action<float>> start) : base(target, duration, start) { }

        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener SetDelay(float d) { delay = d; return this; }
        /// <summary>Plays the tween n times in all; -1 loops forever.</summary>
        public Tweener SetLoops(int n, LoopType type) { loops = n; loopType = type; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
    }
}
