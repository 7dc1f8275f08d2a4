// Stand-in for the DOTween tweening package: the tweens the dialogs use, run on the engine's frame
// loop (linear; the ease is only stored), ending on their end value before OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { OutBounce, InBack }

	public class Tween
	{
		internal UnityEngine.Object target;
		internal float duration, elapsed;
		internal Action<float> apply;
		internal Action onComplete;
		public Ease ease;

		public Tween SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tween OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			EngineLoop.Frame += Update;
		}

		public static bool IsTweening(object target)
		{
			return tweens.Exists(t => ReferenceEquals(t.target, target));
		}

		/// <summary>
		/// Starts a tween on target; apply gets the progress from 0 to 1 each frame. A tween whose
		/// target was destroyed is dropped without OnComplete.
		/// </summary>
		internal static Tween Play(UnityEngine.Object target, float duration, Action<float> apply)
		{
			var tween = new Tween { target = target, duration = duration, apply = apply };
			tweens.Add(tween);
			return tween;
		}

		internal static float Lerp(float from, float to, float p)
		{
			return p < 1f ? from + (to - from) * p : to;
		}

		static void Update()
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.target == null)
				{
					tweens.Remove(t);
					continue;
				}
				t.elapsed += Time.deltaTime;
				t.apply(Mathf.Min(t.elapsed / t.duration, 1f));
				if (t.elapsed >= t.duration)
				{
					tweens.Remove(t);
					if (t.onComplete != null) t.onComplete();
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			var from = target.localPosition.y;
			return DOTween.Play(target, duration, p =>
			{
				var v = target.localPosition;
				v.y = DOTween.Lerp(from, endValue, p);
				target.localPosition = v;
			});
		}

		public static Tween DOFade(this Image target, float endValue, float duration)
		{
			var from = target.color.a;
			return DOTween.Play(target, duration, p =>
			{
				var c = target.color;
				c.a = DOTween.Lerp(from, endValue, p);
				target.color = c;
			});
		}

		/// <summary>
		/// Shakes the camera by up to strength, fading out, and puts it back where it started.
		/// </summary>
		public static Tween DOShakePosition(this Camera target, float duration, float strength, int vibrato = 10, float randomness = 90)
		{
			var start = target.transform.localPosition;
			return DOTween.Play(target, duration, p =>
			{
				var s = strength * (1f - p);
				target.transform.localPosition = start + new Vector3(UnityEngine.Random.Range(-s, s), UnityEngine.Random.Range(-s, s), 0);
			});
		}

		public static bool IsTweening(this Component target)
		{
			return DOTween.IsTweening(target);
		}
	}
}
