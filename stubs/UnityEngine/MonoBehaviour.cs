// Stand-in for Unity's engine (UnityEngine): MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		// Runs to the first yield at once.
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(this);
		}

		// Calls the method after the delay in game time.
		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Host.clock + time, frame = Host.frame });
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal int frame;
		internal double due;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
