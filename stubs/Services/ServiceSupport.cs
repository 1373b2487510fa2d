// Shared plumbing of the service stand-ins (Facebook, Firebase): the local store files kept beside the save, and the
// delivery of service callbacks on the player loop (Unity's main thread), since no service can be reached here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ServiceStandIns
{
	/// <summary>JSON files under Application.persistentDataPath (read at each use, so tests can move it).</summary>
	internal static class LocalStore
	{
		public static string Folder => Application.persistentDataPath;

		public static JObject Load(string fileName)
		{
			string path = Path.Combine(Folder, fileName);
			if (!File.Exists(path))
			{
				return new JObject();
			}
			try
			{
				return Parse(File.ReadAllText(path)) as JObject ?? new JObject();
			}
			catch (JsonException e)
			{
				Debug.LogWarning("Local store " + path + " is unreadable, starting empty: " + e.Message);
				return new JObject();
			}
		}

		/// <summary>JSON text as a token; date-like strings stay strings, as the services hand them back.</summary>
		public static JToken Parse(string json)
		{
			return JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
		}

		public static void Save(string fileName, JObject data)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(Path.Combine(Folder, fileName), data.ToString(Formatting.Indented));
		}
	}

	/// <summary>
	/// Unity's main thread for service callbacks. Post queues work that runs on the player loop (EngineHost.OnFrame).
	/// As a TaskScheduler it also takes task continuations: code that Run executes sees it as TaskScheduler.Current,
	/// so a plain Task.ContinueWith made there runs on the player loop instead of a worker thread.
	/// </summary>
	public sealed class PlayerLoopTasks : TaskScheduler
	{
		static readonly PlayerLoopTasks scheduler = new PlayerLoopTasks();
		static readonly Queue<Action> pending = new Queue<Action>();
		static int mainThreadId = -1;

		/// <summary>The player loop as a task scheduler (Firebase's ContinueWithOnMainThread).</summary>
		internal static TaskScheduler Scheduler => scheduler;

		static PlayerLoopTasks()
		{
			EngineHost.OnFrame += Drain;
		}

		/// <summary>Runs body at once on this (the main) thread with the player loop as the current task scheduler.</summary>
		public static void Run(Action body)
		{
			mainThreadId = Environment.CurrentManagedThreadId;
			Task task = new Task(body);
			task.RunSynchronously(scheduler);
			if (task.IsFaulted)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
			}
		}

		/// <summary>Queues an action for the next player-loop tick.</summary>
		internal static void Post(Action action)
		{
			lock (pending)
			{
				pending.Enqueue(action);
			}
		}

		/// <summary>Drops the queued work (EngineHost.Reset).</summary>
		internal static void Clear()
		{
			lock (pending)
			{
				pending.Clear();
			}
		}

		/// <summary>Runs the work queued before this frame (on OnFrame, inside Run, so on the main thread).</summary>
		static void Drain()
		{
			int count;
			lock (pending)
			{
				count = pending.Count;
			}
			// Work posted while draining waits for the next frame, as a callback raised inside a callback would.
			for (int i = 0; i < count; i++)
			{
				Action action;
				lock (pending)
				{
					action = pending.Dequeue();
				}
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		protected override void QueueTask(Task task) => Post(() => TryExecuteTask(task));

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			return Environment.CurrentManagedThreadId == mainThreadId && TryExecuteTask(task);
		}

		protected override IEnumerable<Task> GetScheduledTasks() => null;
	}
}
