// Stand-in for the Firebase SDK core (Firebase, Firebase.Extensions, Firebase.Unity.Editor): the default app, the SDK's
// exception and its main-thread task continuation. No Firebase project can be reached here; the services work on local
// stores beside the save.
using System;
using System.Threading.Tasks;
using ServiceStandIns;

namespace Firebase
{
	/// <summary>The default Firebase app.</summary>
	public sealed class FirebaseApp
	{
		public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
	}

	/// <summary>A failed Firebase call; its message is what the game shows.</summary>
	public class FirebaseException : Exception
	{
		public FirebaseException(string message) : base(message)
		{
		}
	}
}

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		/// <summary>Runs the continuation on Unity's main thread (the player loop) once the task has ended.</summary>
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
		{
			return task.ContinueWith(continuation, PlayerLoopTasks.Scheduler);
		}

		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith(continuation, PlayerLoopTasks.Scheduler);
		}
	}
}

namespace Firebase.Unity.Editor
{
	public static class FirebaseEditorExtensions
	{
		/// <summary>The database URL the editor would use; the local database has none.</summary>
		public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
		{
		}
	}
}
