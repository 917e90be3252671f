// Stand-in for the "Tween" asset (namespace DigitalRuby.Tween): Vector3 tweens driven by the frames.
// A hidden GameObject carries a runner whose Update advances every running tween by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.Tween
{
	public interface ITween<T>
	{
		T CurrentValue { get; }
	}

	public class Vector3Tween : ITween<Vector3>
	{
		internal object key;
		internal Vector3 start, end;
		internal float duration, elapsed;
		internal Func<float, float> scaleFunc;
		internal Action<ITween<Vector3>> progress, completion;
		internal bool stopped;

		public Vector3 CurrentValue { get; internal set; }

		// Moves the tween on by dt; at the end it leaves the running list, then reports the end value and completes.
		internal void Advance(float dt)
		{
			elapsed += dt;
			bool done = elapsed >= duration;
			if (done)
			{
				stopped = true;
				TweenFactory.tweens.Remove(this);
				CurrentValue = end;
			}
			else
			{
				CurrentValue = Vector3.Lerp(start, end, scaleFunc(elapsed / duration));
			}
			if (progress != null)
				progress(this);
			if (done && completion != null)
				completion(this);
		}
	}

	public static class TweenFactory
	{
		internal static readonly List<Vector3Tween> tweens = new List<Vector3Tween>();
		private static GameObject runnerObject;

		// A tween with a non-null key stops a running tween with the same key; null keys never clash.
		public static Vector3Tween Tween(object key, Vector3 start, Vector3 end, float duration, Func<float, float> scaleFunc,
			Action<ITween<Vector3>> progress, Action<ITween<Vector3>> completion = null)
		{
			if (runnerObject == null)
			{
				// Tweens of a runner that was destroyed (e.g. with its scene) ended with it.
				tweens.Clear();
				runnerObject = new GameObject("TweenFactory (hidden)");
				runnerObject.AddComponent<TweenRunner>();
				UnityEngine.Object.DontDestroyOnLoad(runnerObject);
			}
			if (key != null)
			{
				foreach (Vector3Tween old in tweens.FindAll(t => key.Equals(t.key)))
				{
					old.stopped = true;
					tweens.Remove(old);
				}
			}
			Vector3Tween tween = new Vector3Tween();
			tween.key = key;
			tween.start = start;
			tween.end = end;
			tween.duration = duration;
			tween.scaleFunc = scaleFunc;
			tween.progress = progress;
			tween.completion = completion;
			tween.CurrentValue = start;
			tweens.Add(tween);
			return tween;
		}
	}

	internal class TweenRunner : MonoBehaviour
	{
		void Update()
		{
			float dt = Time.deltaTime;
			foreach (Vector3Tween tween in new List<Vector3Tween>(TweenFactory.tweens))
			{
				if (!tween.stopped)
					tween.Advance(dt);
			}
		}
	}

	public static class TweenScaleFunctions
	{
		public static readonly Func<float, float> QuadraticEaseIn = t => t * t;
		public static readonly Func<float, float> CubicEaseOut = t => (t - 1f) * (t - 1f) * (t - 1f) + 1f;
	}
}
