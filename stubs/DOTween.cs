// Stand-in for the DOTween plug-in: local X moves and sequences of them, advancing in the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutQuad }

    public abstract class Tween
    {
        /// <summary>
        /// A tween never given SetEase stays Linear in this stub, whereas DOTween's default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease;

        internal abstract bool Moves(Transform target);

        /// <summary>Advances the tween; true once it has ended.</summary>
        internal abstract bool Step(float dt);
    }

    public sealed class Tweener : Tween
    {
        readonly Transform target;
        readonly float endValue, duration;
        float from, elapsed = -1f;

        internal Tweener(Transform target, float endValue, float duration)
        {
            this.target = target;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override bool Moves(Transform t) => target == t;

        internal override bool Step(float dt)
        {
            if (elapsed < 0f)
            {
                from = target.localPosition.x;
                elapsed = 0f;
            }
            elapsed += dt;
            float t = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
            if (ease == Ease.InOutQuad)
                t = t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
            target.localPosition.x = from + (endValue - from) * t;
            return elapsed >= duration;
        }
    }

    /// <summary>Plays its tweens in the order they were appended.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.playing.Remove(t);
            tweens.Add(t);
            return this;
        }

        internal override bool Moves(Transform target) => tweens.Exists(t => t.Moves(target));

        internal override bool Step(float dt)
        {
            if (tweens.Count > 0 && tweens[0].Step(dt))
                tweens.RemoveAt(0);
            return tweens.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new List<Tween>();

        static DOTween()
        {
            PlayerLoop.frame += dt =>
            {
                foreach (Tween t in playing.ToArray())
                {
                    if (playing.Contains(t) && t.Step(dt))
                        playing.Remove(t);
                }
            };
        }

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T t) where T : Tween
        {
            playing.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    /// <summary>
    /// DOKill here ignores complete and drops tweens where they stand, whereas DOTween with
    /// complete set to true first sends them to their end.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Play(new Tweener(target, endValue, duration));

        /// <summary>Ends every tween and sequence moving the transform.</summary>
        public static int DOKill(this Transform target, bool complete = false) => DOTween.playing.RemoveAll(t => t.Moves(target));
    }
}
