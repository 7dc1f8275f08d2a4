// Stand-in for CSFramework's helpers: delayed calls on the frame loop, placing prefabs, sound
// (recorded and printed), language choice and the speech balloon.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CSFramework
{
	public static class Util
	{
		/// <summary>
		/// Calls onUpdate with the progress each frame and callback once delay seconds have passed.
		/// </summary>
		public static void Tween(float delay, Action<float> onUpdate = null, Action callback = null)
		{
			var elapsed = 0f;
			Action tick = null;
			tick = () =>
			{
				elapsed += Time.deltaTime;
				if (onUpdate != null) onUpdate(Mathf.Min(elapsed / delay, 1f));
				if (elapsed < delay)
				{
					EngineLoop.NextFrame(tick);
				}
				else if (callback != null)
				{
					callback();
				}
			};
			EngineLoop.NextFrame(tick);
		}

		public static T InstantiateAt<T>(GameObject prefab, Transform parent) where T : Component
		{
			return UnityEngine.Object.Instantiate(prefab, parent).GetComponent<T>();
		}
	}

	public static class SoundPlayer
	{
		/// <summary>Names of the clips played, in order.</summary>
		public static readonly List<string> Played = new List<string>();

		public static void Play(AudioClip clip)
		{
			var name = clip != null ? clip.name : "(none)";
			Played.Add(name);
			Debug.Log("[Sound] " + name);
		}
	}

	public static class Lang
	{
		public static string Get(string en, string jp)
		{
			return en;
		}
	}

	/// <summary>
	/// A speech balloon: shows a text and hides itself a few seconds later.
	/// </summary>
	public class ElosEffectBalloon : MonoBehaviour
	{
		public Text text;

		public ElosEffectBalloon SetPos(float x, float y)
		{
			transform.localPosition = new Vector3(x, y, 0);
			return this;
		}

		public void Play(string message)
		{
			text.text = message;
			gameObject.SetActive(true);
			Invoke("Hide", 3f);
		}

		void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
