// Helper of the outside-library stand-ins (no library of its own): runs their answers on a later frame of the Unity stand-in's loop, through a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace Stubs
{
	internal sealed class LibraryFrames : MonoBehaviour
	{
		static LibraryFrames s_runner;
		static readonly List<KeyValuePair<int, Action>> s_queued = new List<KeyValuePair<int, Action>>();

		// Runs the call at the next frame's Update, never within the current call.
		internal static void Later(Action call)
		{
			Runner();
			s_queued.Add(new KeyValuePair<int, Action>(Time.frameCount, call));
		}

		// Completes a task the game waits on at the next frame. The game puts its continuations on such a task with
		// ContinueWith, which runs them on the thread pool; the frame waits for them, so that they never run beside
		// the frame loop and runs repeat exactly.
		internal static void LaterComplete(Task task, Action complete)
		{
			Later(() =>
			{
				List<Task> continuations = new List<Task>();
				Continuations(task, continuations);
				complete();
				foreach (Task continuation in continuations)
				{
					try { continuation.Wait(TimeSpan.FromSeconds(10)); }
					catch (AggregateException) { }
				}
			});
		}

		static readonly FieldInfo s_continuationObject = typeof(Task).GetField("m_continuationObject", BindingFlags.Instance | BindingFlags.NonPublic);

		// The tasks already chained on this one, and on those, in the order they will run.
		static void Continuations(Task task, List<Task> found)
		{
			object c = s_continuationObject != null ? s_continuationObject.GetValue(task) : null;
			List<object> list = c as List<object>;
			if (list != null)
			{
				lock (list) foreach (object item in list.ToArray()) Continuation(item, found);
			}
			else if (c != null) Continuation(c, found);
		}

		static void Continuation(object c, List<Task> found)
		{
			FieldInfo f = c.GetType().GetField("m_task", BindingFlags.Instance | BindingFlags.NonPublic);
			Task next = f != null ? f.GetValue(c) as Task : null;
			if (next == null || found.Contains(next)) return;
			found.Add(next);
			Continuations(next, found);
		}

		static void Runner()
		{
			if (s_runner != null) return;
			GameObject go = new GameObject("[Library stand-ins]");
			DontDestroyOnLoad(go);
			s_runner = go.AddComponent<LibraryFrames>();
		}

		void Update()
		{
			if (s_queued.Count > 0)
			{
				int frame = Time.frameCount;
				List<Action> due = new List<Action>();
				s_queued.RemoveAll(q => { if (q.Key >= frame) return false; due.Add(q.Value); return true; });
				foreach (Action call in due) call();
			}
		}
	}
}
