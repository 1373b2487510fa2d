// Stand-in for the Firebase Realtime Database (Firebase.Database): one local JSON tree kept in FirebaseDatabase.json
// beside the save (Application.persistentDataPath). Writes apply at once; ValueChanged and ChildAdded listeners hear
// the current data when they subscribe and every later change made through this stand-in, on the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ServiceStandIns;

namespace Firebase.Database
{
	/// <summary>The database.</summary>
	public sealed class FirebaseDatabase
	{
		internal const string StoreFile = "FirebaseDatabase.json";

		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

		public DatabaseReference RootReference => new DatabaseReference(new string[0]);

		public DatabaseReference GetReference(string path)
		{
			return new DatabaseReference(Split(path));
		}

		internal static string[] Split(string path)
		{
			return (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		internal static JToken Read(string[] path)
		{
			JToken node = LocalStore.Load(StoreFile);
			foreach (string key in path)
			{
				node = (node as JObject)?[key];
			}
			return node == null || node.Type == JTokenType.Null ? null : node;
		}

		/// <summary>Writes value (null removes) at path; empty objects are dropped, as the database keeps none.</summary>
		internal static void Write(string[] path, JToken value)
		{
			JObject root = LocalStore.Load(StoreFile);
			if (path.Length == 0)
			{
				root = value as JObject ?? new JObject();
			}
			else
			{
				JObject parent = root;
				for (int i = 0; i < path.Length - 1; i++)
				{
					if (!(parent[path[i]] is JObject next))
					{
						next = new JObject();
						parent[path[i]] = next;
					}
					parent = next;
				}
				if (value == null || value.Type == JTokenType.Null)
				{
					parent.Remove(path[path.Length - 1]);
				}
				else
				{
					parent[path[path.Length - 1]] = value;
				}
				Prune(root);
			}
			LocalStore.Save(StoreFile, root);
			Listener.Changed(path);
		}

		static void Prune(JObject node)
		{
			foreach (JProperty p in node.Properties().ToList())
			{
				if (p.Value is JObject child)
				{
					Prune(child);
					if (!child.HasValues)
					{
						p.Remove();
					}
				}
			}
		}
	}

	/// <summary>A read of a location, possibly ordered and limited.</summary>
	public class Query
	{
		internal readonly string[] path;
		internal string orderByChild;
		internal int limitToLast = -1;

		internal Query(string[] path)
		{
			this.path = path;
		}

		public Query OrderByChild(string child)
		{
			return new Query(path) { orderByChild = child, limitToLast = limitToLast };
		}

		public Query LimitToLast(int limit)
		{
			return new Query(path) { orderByChild = orderByChild, limitToLast = limit };
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			return Task.FromResult(Snapshot(FirebaseDatabase.Read(path)));
		}

		/// <summary>The query's view of value, the data read at its path.</summary>
		internal DataSnapshot Snapshot(JToken value)
		{
			if (!(value is JObject obj) || (orderByChild == null && limitToLast < 0))
			{
				return new DataSnapshot(value);
			}
			IEnumerable<JProperty> children = obj.Properties().OrderBy(p => p.Name, StringComparer.Ordinal);
			if (orderByChild != null)
			{
				// Children without the value come first, then numbers ascending, then the rest by text.
				children = children.OrderBy(p => Rank(p.Value[orderByChild]))
					.ThenBy(p => p.Value[orderByChild]?.Type is JTokenType.Integer or JTokenType.Float ? (double)p.Value[orderByChild] : 0d)
					.ThenBy(p => p.Value[orderByChild]?.ToString(), StringComparer.Ordinal);
			}
			List<JProperty> list = children.ToList();
			if (limitToLast >= 0 && list.Count > limitToLast)
			{
				list = list.GetRange(list.Count - limitToLast, limitToLast);
			}
			return new DataSnapshot(new JObject(list.Select(p => new JProperty(p.Name, p.Value))));
		}

		static int Rank(JToken v)
		{
			if (v == null || v.Type == JTokenType.Null)
			{
				return 0;
			}
			return v.Type is JTokenType.Integer or JTokenType.Float ? 1 : 2;
		}

		public event EventHandler<ValueChangedEventArgs> ValueChanged
		{
			add { Listener.Add(this, value, null); }
			remove { Listener.Remove(path, value); }
		}

		public event EventHandler<ChildChangedEventArgs> ChildAdded
		{
			add { Listener.Add(this, null, value); }
			remove { Listener.Remove(path, value); }
		}
	}

	/// <summary>A location in the database.</summary>
	public sealed class DatabaseReference : Query
	{
		static long lastPushTime;
		static readonly byte[] lastPushRandom = new byte[12];
		const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";

		internal DatabaseReference(string[] path) : base(path)
		{
		}

		/// <summary>The last path segment (null at the root).</summary>
		public string Key => path.Length == 0 ? null : path[path.Length - 1];

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(path.Concat(FirebaseDatabase.Split(pathString)).ToArray());
		}

		/// <summary>A new child location with a unique key that sorts after every key pushed before it.</summary>
		public DatabaseReference Push()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			lock (lastPushRandom)
			{
				if (now <= lastPushTime)
				{
					// Same millisecond (or a clock step back): keep the time and count the random part up.
					now = lastPushTime;
					int i = lastPushRandom.Length - 1;
					while (i >= 0 && lastPushRandom[i] == 63)
					{
						lastPushRandom[i--] = 0;
					}
					if (i >= 0)
					{
						lastPushRandom[i]++;
					}
				}
				else
				{
					for (int i = 0; i < lastPushRandom.Length; i++)
					{
						lastPushRandom[i] = (byte)RandomNumberGenerator.GetInt32(64);
					}
				}
				lastPushTime = now;
				char[] key = new char[20];
				for (int i = 7; i >= 0; i--)
				{
					key[i] = PushChars[(int)(now % 64)];
					now /= 64;
				}
				for (int i = 0; i < 12; i++)
				{
					key[8 + i] = PushChars[lastPushRandom[i]];
				}
				return Child(new string(key));
			}
		}

		public Task SetRawJsonValueAsync(string jsonValue)
		{
			JToken value;
			try
			{
				value = jsonValue == null ? null : LocalStore.Parse(jsonValue);
			}
			catch (JsonException e)
			{
				return Task.FromException(new FirebaseException("Invalid JSON: " + e.Message));
			}
			FirebaseDatabase.Write(path, value);
			return Task.CompletedTask;
		}
	}

	/// <summary>The data at a location when it was read.</summary>
	public sealed class DataSnapshot
	{
		readonly JToken value;

		internal DataSnapshot(JToken value)
		{
			this.value = value;
		}

		/// <summary>The children in order (by key, or as the query ordered them).</summary>
		public IEnumerable<DataSnapshot> Children
		{
			get
			{
				if (value is JObject obj)
				{
					foreach (JProperty p in obj.Properties())
					{
						yield return new DataSnapshot(p.Value);
					}
				}
			}
		}

		/// <summary>The data as JSON, or null when nothing is there.</summary>
		public string GetRawJsonValue()
		{
			return value?.ToString(Formatting.None);
		}
	}

	public sealed class DatabaseError
	{
		public string Message { get; }
	}

	public sealed class ValueChangedEventArgs : EventArgs
	{
		public DataSnapshot Snapshot { get; }
		public DatabaseError DatabaseError { get; }

		internal ValueChangedEventArgs(DataSnapshot snapshot)
		{
			Snapshot = snapshot;
		}
	}

	public sealed class ChildChangedEventArgs : EventArgs
	{
		public DataSnapshot Snapshot { get; }
		public DatabaseError DatabaseError { get; }

		internal ChildChangedEventArgs(DataSnapshot snapshot)
		{
			Snapshot = snapshot;
		}
	}

	/// <summary>One subscription; it remembers what it last reported so that it reports only changes.</summary>
	sealed class Listener
	{
		static readonly List<Listener> all = new List<Listener>();

		Query query;
		EventHandler<ValueChangedEventArgs> valueChanged;
		EventHandler<ChildChangedEventArgs> childAdded;
		JToken lastValue;
		HashSet<string> knownChildren;
		bool reported;

		internal static void Add(Query query, EventHandler<ValueChangedEventArgs> valueChanged, EventHandler<ChildChangedEventArgs> childAdded)
		{
			Listener listener = new Listener { query = query, valueChanged = valueChanged, childAdded = childAdded };
			lock (all)
			{
				all.Add(listener);
			}
			PlayerLoopTasks.Post(listener.Report);
		}

		internal static void Remove(string[] path, Delegate handler)
		{
			lock (all)
			{
				int i = all.FindIndex(l => l.query.path.SequenceEqual(path) && (Equals(l.valueChanged, handler) || Equals(l.childAdded, handler)));
				if (i >= 0)
				{
					all.RemoveAt(i);
				}
			}
		}

		/// <summary>A write at path concerns listeners above or below it.</summary>
		internal static void Changed(string[] path)
		{
			List<Listener> affected;
			lock (all)
			{
				affected = all.Where(l => Related(l.query.path, path)).ToList();
			}
			foreach (Listener l in affected)
			{
				PlayerLoopTasks.Post(l.Report);
			}
		}

		static bool Related(string[] a, string[] b)
		{
			int n = Math.Min(a.Length, b.Length);
			for (int i = 0; i < n; i++)
			{
				if (a[i] != b[i])
				{
					return false;
				}
			}
			return true;
		}

		void Report()
		{
			lock (all)
			{
				if (!all.Contains(this))
				{
					return;
				}
			}
			JToken value = FirebaseDatabase.Read(query.path);
			if (valueChanged != null)
			{
				if (!reported || !JToken.DeepEquals(value, lastValue))
				{
					reported = true;
					lastValue = value?.DeepClone();
					valueChanged(query, new ValueChangedEventArgs(query.Snapshot(value)));
				}
				return;
			}
			knownChildren ??= new HashSet<string>();
			if (value is JObject obj)
			{
				foreach (JProperty p in obj.Properties().OrderBy(p => p.Name, StringComparer.Ordinal).ToList())
				{
					if (knownChildren.Add(p.Name))
					{
						childAdded(query, new ChildChangedEventArgs(new DataSnapshot(p.Value)));
					}
				}
				knownChildren.IntersectWith(obj.Properties().Select(p => p.Name));
			}
			else
			{
				knownChildren.Clear();
			}
		}
	}
}
