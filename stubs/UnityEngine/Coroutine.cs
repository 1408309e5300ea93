// Stand-in for Unity's coroutines (Unity 4.x API): a routine stack stepped each frame, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		float resumeAt;
		int yieldFrame = -1;
		internal string methodName;
		internal bool done;
		internal readonly IEnumerator Root;

		internal Coroutine(IEnumerator routine)
		{
			Root = routine;
			if (routine != null) stack.Push(routine); else done = true;
		}

		internal bool WaitsForEndOfFrame { get { return waitingFor is WaitForEndOfFrame; } }

		/// <summary>Runs the routine on until its next yield that waits, unless what it waits for isn't over yet.</summary>
		internal void Advance(MonoBehaviour owner)
		{
			if (done || Time.frameCount == yieldFrame && !WaitsForEndOfFrame) return;
			if (waitingFor is WaitForSeconds && Time.time < resumeAt) return;
			if (waitingFor is Coroutine && !((Coroutine)waitingFor).done) return;
			if (waitingFor is WWW && !((WWW)waitingFor).isDone) return;
			waitingFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
				waitingFor = current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
			done = true;
		}
	}
}
