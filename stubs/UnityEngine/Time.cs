// Engine stand-in: Time and the things a coroutine can wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Game time, advanced by Host.Frame; scaled by timeScale except realtimeSinceStartup.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = smoothDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A coroutine that yields one of these waits while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() {}
	}

	/// <summary>A running coroutine: a stack of enumerators, so that a yielded IEnumerator runs inside it.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly string methodName;
		internal bool done;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitingOn;
		private int yieldFrame;
		private float resumeTime;

		internal Coroutine(IEnumerator root, string methodName)
		{
			this.methodName = methodName;
			stack.Push(root);
		}

		internal bool Stop(bool matches)
		{
			if(matches) {
				done = true;
			}
			return matches;
		}

		internal bool Ready()
		{
			if(waitingOn is WaitForSeconds) {
				return Time.time >= resumeTime;
			}
			if(waitingOn is Coroutine) {
				return ((Coroutine)waitingOn).done;
			}
			return Time.frameCount > yieldFrame;
		}

		/// <summary>Runs the coroutine up to its next yield.</summary>
		internal void Step()
		{
			while(!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch(System.Exception e) {
					done = true;
					Host.Report(e);
					return;
				}
				if(!more) {
					stack.Pop();
					if(stack.Count == 0) {
						done = true;
					}
					continue;
				}
				object y = top.Current;
				// A nested enumerator (a CustomYieldInstruction too) runs inside this coroutine.
				IEnumerator nested = y as IEnumerator;
				if(nested != null) {
					stack.Push(nested);
					continue;
				}
				waitingOn = y;
				yieldFrame = Time.frameCount;
				if(y is WaitForSeconds) {
					resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				}
				return;
			}
		}
	}
}
