// Helper of the outside-library stand-ins (no library of its own): runs their answers on a later frame of the Unity stand-in's loop, through a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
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
