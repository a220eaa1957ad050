/*
 * Defers work onto Unity's main thread through one Runner on a GameObject made the first time
 * Instance is read. Timed tasks sit in a list that Update scans each frame, then the locked queue
 * of ExecuteOnMainThread is drained. Each action runs through Platform.SafeCallback, so a throw is
 * logged and the rest still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	/// <summary>
	/// Runs actions later on the main thread, from one MonoBehaviour made on first use.
	/// </summary>
	public static class TaskManager
	{
		class Task
		{
			public int frame;
			public float time;
			public Action action;
		}

		class Runner : MonoBehaviour
		{
			public readonly List<Task> tasks = new List<Task>();
			public readonly Queue<Action> mainThread = new Queue<Action>();

			void Update()
			{
				// A copy, so an action that schedules more cannot change the list mid-loop.
				foreach (var task in tasks.ToArray())
				{
					if (Time.frameCount >= task.frame && Time.realtimeSinceStartup >= task.time)
					{
						tasks.Remove(task);
						Platform.SafeCallback(task.action);
					}
				}
				while (true)
				{
					Action action;
					lock (mainThread)
					{
						if (mainThread.Count == 0)
							break;
						action = mainThread.Dequeue();
					}
					Platform.SafeCallback(action);
				}
			}
		}

		static Runner runner;

		static Runner Instance
		{
			get
			{
				if (runner == null)
					runner = new GameObject("TaskManager").AddComponent<Runner>();
				return runner;
			}
		}

		public static void DoNextFrame(Action action, int frames)
		{
			Instance.tasks.Add(new Task { frame = Time.frameCount + frames, action = action });
		}

		public static void DoSecondsAfter(Action action, float seconds)
		{
			// E.g. at frame 10 with 2 seconds, it runs at frame 11 or later once 2 real seconds
			// have passed.
			Instance.tasks.Add(new Task { frame = Time.frameCount + 1, time = Time.realtimeSinceStartup + seconds, action = action });
		}

		// Callable from any thread; the action runs at the next frame.
		public static void ExecuteOnMainThread(Action action)
		{
			var queue = Instance.mainThread;
			lock (queue)
			{
				queue.Enqueue(action);
			}
		}
	}
}
