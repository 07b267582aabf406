// Stand-in for the Unity engine's coroutine types: Coroutine and the things a coroutine may yield
// (WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction; WWW too).
// Engine.StepCoroutines resumes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	// A running coroutine: a stack of enumerators (nested `yield return SomeRoutine()` pushes one) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal int waitFrame;
		internal bool waitStartedAtEndOfFrame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A yield whose keepWaiting is asked every frame; as in the engine, it is itself an enumerator.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
}
