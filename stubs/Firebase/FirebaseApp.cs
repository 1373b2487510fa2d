// Stand-in for the Firebase SDK core (Firebase, Firebase.Unity.Editor): the default app and the SDK's exception.
// No Firebase project can be reached here; the services work on local stores beside the save.
using System;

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
