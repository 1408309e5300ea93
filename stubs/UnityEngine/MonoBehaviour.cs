// Stand-in for UnityEngine.MonoBehaviour (Unity 4.x API): coroutines and Invoke timers, stepped by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public bool useGUILayout = true;
		readonly List<Coroutine> routines = new List<Coroutine>();
		readonly List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(routine);
			routines.Add(co);
			co.Advance(this);
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null) as IEnumerator;
			Coroutine co = StartCoroutine(routine);
			co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(string methodName) { foreach (Coroutine co in routines) if (co.methodName == methodName) co.done = true; }

		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine co in routines) if (co.Root == routine) co.done = true; }

		public void StopAllCoroutines() { foreach (Coroutine co in routines) co.done = true; routines.Clear(); }

		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName)); }

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Value == methodName); }

		public bool IsInvoking(string methodName) { return invokes.Exists(i => i.Value == methodName); }

		/// <summary>Resumes the coroutines waiting for this point of the frame, and fires due Invoke timers.</summary>
		internal void Step(bool endOfFrame)
		{
			if (!endOfFrame && IsActiveAndEnabled)
				foreach (var due in invokes.ToArray())
					if (due.Key <= Time.time && invokes.Remove(due)) Engine.Call(this, due.Value);
			// While the object is inactive its coroutines are only held and resume once it is
			// active again; Unity stops them for good when the object is deactivated.
			if (!go.activeInHierarchy) return;
			foreach (Coroutine co in routines.ToArray()) if (co.WaitsForEndOfFrame == endOfFrame) co.Advance(this);
			routines.RemoveAll(co => co.done);
		}
	}
}
