// Stand-in for the Facebook SDK for Unity (Facebook.Unity); Facebook can't be reached here. Login makes a local
// player; the Graph calls the game makes, app requests (gifts, invites) and shares are answered from a local store,
// FacebookLocal.json beside the save (Application.persistentDataPath). Nobody is logged in at start.
// Store layout: { "me": {"id","name"}, "friends": [{"id","name"}], "scores": [{"user":{"id","name"},"score"}],
//                 "apprequests": [{"id","from","to","message","action_type","object"?,"data"?}], "posts": [...] }
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceStandIns;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public enum OGActionType
	{
		SEND
	}

	public interface IResult
	{
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IAppInviteResult : IResult { }
	public interface IShareResult : IResult { }

	/// <summary>The reply of any call: the JSON text the Graph API would send.</summary>
	internal sealed class LocalResult : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult, IShareResult
	{
		public string RawResult { get; }

		public LocalResult(JToken json)
		{
			RawResult = json.ToString(Formatting.None);
		}

		public static LocalResult Error(string message)
		{
			return new LocalResult(new JObject { ["error"] = new JObject { ["message"] = message, ["type"] = "OAuthException" } });
		}
	}

	/// <summary>The session of the local player.</summary>
	public class AccessToken
	{
		internal string folder;

		public string TokenString { get; }
		public string UserId { get; }
		public IEnumerable<string> Permissions => permissions;
		internal readonly List<string> permissions = new List<string>();

		internal AccessToken(string userId)
		{
			UserId = userId;
			TokenString = Guid.NewGuid().ToString("N");
			folder = LocalStore.Folder;
		}

		/// <summary>Null while logged out (a session belongs to the save folder it was made in).</summary>
		public static AccessToken CurrentAccessToken
		{
			get { return FB.session != null && FB.session.folder == LocalStore.Folder ? FB.session : null; }
		}
	}

	/// <summary>The SDK entry points the game calls.</summary>
	public static class FB
	{
		internal const string StoreFile = "FacebookLocal.json";
		internal static AccessToken session;
		static int nextId;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		/// <summary>
		/// Marks the SDK as initialised and calls onInitComplete before returning, and ignores
		/// onHideUnity and authResponse; the Facebook SDK finishes initialising later and only then
		/// calls back.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		/// <summary>
		/// Does nothing here, whereas the Facebook SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			session = null;
		}

		/// <summary>Logs in the local player at once (no dialog), keeping earlier granted permissions.</summary>
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			JObject me = Me(LoadStore());
			if (!IsLoggedIn)
			{
				session = new AccessToken((string)me["id"]);
			}
			// Every requested permission is recorded as granted; the player is never asked and
			// nothing is ever declined, unlike the SDK.
			foreach (string p in permissions ?? Enumerable.Empty<string>())
			{
				if (!session.permissions.Contains(p))
				{
					session.permissions.Add(p);
				}
			}
			// This callback runs before LogIn returns, unlike the SDK and unlike the replies here
			// that go through Reply.
			callback?.Invoke(new LocalResult(new JObject
			{
				["user_id"] = session.UserId,
				["access_token"] = session.TokenString,
				["granted_permissions"] = new JArray(session.permissions)
			}));
		}

		/// <summary>Graph API: the paths the game uses, answered from the local store.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			Reply(callback, IsLoggedIn ? Graph(query, method) : LocalResult.Error("An active access token must be used to query information."));
		}

		static LocalResult Graph(string query, HttpMethod method)
		{
			string[] parts = query.TrimStart('/').Split(new[] { '?' }, 2);
			string[] path = parts[0].Split('/');
			Dictionary<string, string> args = new Dictionary<string, string>();
			if (parts.Length > 1)
			{
				foreach (string pair in parts[1].Split('&'))
				{
					string[] kv = pair.Split(new[] { '=' }, 2);
					args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
				}
			}
			JObject store = LoadStore();
			JObject me = Me(store);
			string id = path[0] == "me" ? (string)me["id"] : path[0];

			if (path.Length == 2 && path[1] == "scores" && method == HttpMethod.POST && path[0] == "me")
			{
				int score;
				if (!args.TryGetValue("score", out string s) || !int.TryParse(s, out score))
				{
					return LocalResult.Error("(#100) The parameter score is required");
				}
				JArray scores = Array(store, "scores");
				JToken mine = scores.FirstOrDefault(e => (string)e["user"]?["id"] == id);
				if (mine == null)
				{
					scores.Add(new JObject { ["user"] = User(me), ["score"] = score });
				}
				else
				{
					mine["score"] = score;
				}
				LocalStore.Save(StoreFile, store);
				return new LocalResult(new JObject { ["success"] = true });
			}
			if (path.Length == 2 && path[1] == "scores" && method == HttpMethod.GET)
			{
				// The app's scores: the player's and the friends' entries, highest first.
				HashSet<string> ids = new HashSet<string>(Array(store, "friends").Select(f => (string)f["id"])) { (string)me["id"] };
				return new LocalResult(new JObject { ["data"] = new JArray(Array(store, "scores").Where(e => ids.Contains((string)e["user"]?["id"])).OrderByDescending(e => (int?)e["score"] ?? 0)) });
			}
			if (path.Length == 2 && path[0] == "me" && path[1] == "apprequests")
			{
				JArray data = new JArray();
				foreach (JObject r in Array(store, "apprequests").OfType<JObject>())
				{
					if (r["to"] is JArray to && to.Any(t => (string)t == id))
					{
						JObject copy = (JObject)r.DeepClone();
						copy.Remove("to");
						data.Add(copy);
					}
				}
				return new LocalResult(new JObject { ["data"] = data, ["paging"] = new JObject() });
			}
			if (path.Length == 2 && path[0] == "me" && path[1] == "friends")
			{
				JArray friends = Array(store, "friends");
				return new LocalResult(new JObject { ["data"] = friends, ["summary"] = new JObject { ["total_count"] = friends.Count } });
			}
			if (path.Length == 1 && args.TryGetValue("method", out string verb) && verb == "delete")
			{
				JArray requests = Array(store, "apprequests");
				JToken request = requests.FirstOrDefault(r => (string)r["id"] == path[0]);
				if (request == null)
				{
					return LocalResult.Error("(#803) Some of the aliases you requested do not exist: " + path[0]);
				}
				request.Remove();
				LocalStore.Save(StoreFile, store);
				return new LocalResult(new JObject { ["success"] = true });
			}
			if (path.Length == 1 && method == HttpMethod.GET)
			{
				JObject user = id == (string)me["id"] ? me : Array(store, "friends").OfType<JObject>().FirstOrDefault(f => (string)f["id"] == id);
				if (user == null)
				{
					return LocalResult.Error("Unsupported get request. Object with ID '" + id + "' does not exist.");
				}
				// Without a fields argument the reply holds id and name. The picture is always a
				// silhouette at a fixed URL, and nested objects in the stored user are left out.
				string[] fields = args.TryGetValue("fields", out string f1) ? f1.Split(',') : new[] { "id", "name" };
				JObject reply = new JObject();
				foreach (string field in fields)
				{
					if (field == "picture")
					{
						reply["picture"] = new JObject { ["data"] = new JObject { ["is_silhouette"] = true, ["url"] = PictureUrl(id) } };
					}
					else if (user[field] != null && user[field].Type != JTokenType.Object)
					{
						reply[field] = user[field];
					}
				}
				return new LocalResult(reply);
			}
			return LocalResult.Error("Unknown path components: /" + parts[0]);
		}

		/// <summary>Sends a request (a gift) to the given ids, or to every friend in the store when none are given.</summary>
		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			// No request dialog is shown: the request is stored at once, and the title is kept
			// only when an object id is given.
			JObject obj = objectId == null ? null : new JObject { ["id"] = objectId, ["title"] = title ?? string.Empty, ["type"] = "product" };
			Reply(callback, SendRequests(message, actionType.ToString().ToLowerInvariant(), obj, to, data));
		}

		static LocalResult SendRequests(string message, string actionType, JObject obj, IEnumerable<string> to, string data)
		{
			if (!IsLoggedIn)
			{
				return LocalResult.Error("An active access token must be used.");
			}
			JObject store = LoadStore();
			JObject me = Me(store);
			List<string> recipients = to != null ? to.ToList() : Array(store, "friends").Select(f => (string)f["id"]).ToList();
			if (recipients.Count == 0)
			{
				// Nobody to pick in the friend selector: the dialog is closed unsent.
				return new LocalResult(new JObject { ["cancelled"] = true });
			}
			string requestId = NewId();
			JArray requests = Array(store, "apprequests");
			foreach (string recipient in recipients)
			{
				JObject request = new JObject
				{
					["id"] = requestId + "_" + recipient,
					["from"] = User(me),
					["to"] = new JArray(recipient),
					["message"] = message,
					["action_type"] = actionType
				};
				if (obj != null)
				{
					JObject o = (JObject)obj.DeepClone();
					o["created_time"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss+0000");
					request["object"] = o;
				}
				if (!string.IsNullOrEmpty(data))
				{
					request["data"] = data;
				}
				requests.Add(request);
			}
			LocalStore.Save(StoreFile, store);
			Debug.Log("Facebook: " + actionType + " request sent to " + recipients.Count + " friend(s)");
			return new LocalResult(new JObject { ["request"] = requestId, ["to"] = new JArray(recipients) });
		}

		/// <summary>
		/// toId, caption, description, picture and mediaSource are ignored; only the link and its
		/// name are stored, and no share dialog appears.
		/// </summary>
		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			LocalResult result;
			if (!IsLoggedIn)
			{
				result = LocalResult.Error("An active access token must be used.");
			}
			else
			{
				JObject store = LoadStore();
				string postId = session.UserId + "_" + NewId();
				Array(store, "posts").Add(new JObject { ["id"] = postId, ["link"] = link?.AbsoluteUri, ["name"] = linkName });
				LocalStore.Save(StoreFile, store);
				Debug.Log("Facebook: shared " + link);
				result = new LocalResult(new JObject { ["postId"] = postId });
			}
			Reply(callback, result);
		}

		/// <summary>Mobile-only calls.</summary>
		public static class Mobile
		{
			/// <summary>Invites every friend in the store (kept there as "invite" app requests).</summary>
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Reply(callback, SendRequests("Invite", "invite", new JObject { ["id"] = appLinkUrl?.AbsoluteUri, ["title"] = previewImageUrl?.AbsoluteUri, ["type"] = "website" }, null, null));
			}
		}

		/// <summary>The local player if token is the current session's, else null (a logged-out token has expired; used by Firebase's Facebook sign-in).</summary>
		internal static JObject UserForToken(string token)
		{
			return IsLoggedIn && token == session.TokenString ? Me(LoadStore()) : null;
		}

		/// <summary>Graph, request and share replies arrive later on the player loop, as the SDK's do.</summary>
		static void Reply<T>(FacebookDelegate<T> callback, LocalResult result) where T : IResult
		{
			if (callback != null)
			{
				PlayerLoopTasks.Post(() => callback((T)(IResult)result));
			}
		}

		internal static string PictureUrl(string userId) => "https://graph.facebook.com/" + userId + "/picture";

		static JObject LoadStore() => LocalStore.Load(StoreFile);

		/// <summary>The local player; a fixed id and name written to the store on first use.</summary>
		static JObject Me(JObject store)
		{
			if (!(store["me"] is JObject me))
			{
				me = new JObject { ["id"] = "100000000000001", ["name"] = "Local Player" };
				store["me"] = me;
				LocalStore.Save(StoreFile, store);
			}
			return me;
		}

		static JObject User(JObject user) => new JObject { ["id"] = user["id"], ["name"] = user["name"] };

		static JArray Array(JObject store, string name)
		{
			if (!(store[name] is JArray array))
			{
				array = new JArray();
				store[name] = array;
			}
			return array;
		}

		static string NewId() => DateTime.UtcNow.Ticks.ToString() + (nextId++ % 1000).ToString("000");
	}
}
