// Stand-in for Firebase Authentication (Firebase.Auth). Accounts are kept in FirebaseAuth.json beside the save
// (Application.persistentDataPath); passwords are stored as SHA-256 hashes. Nobody is signed in at start.
// No mail can be sent: sending the verification e-mail counts as the link being followed, so the address reads as
// verified from the next sign-in on. Failures come back as faulted tasks holding a FirebaseException.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ServiceStandIns;
using UnityEngine;

namespace Firebase.Auth
{
	/// <summary>The sign-in service.</summary>
	public sealed class FirebaseAuth
	{
		internal const string StoreFile = "FirebaseAuth.json";
		static readonly Regex EmailFormat = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

		FirebaseUser user;
		string userFolder;

		public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

		/// <summary>Raised on the player loop after a sign-in or sign-out.</summary>
		public event EventHandler StateChanged;

		/// <summary>The signed-in user, or null (a session belongs to the save folder it was made in).</summary>
		public FirebaseUser CurrentUser => user != null && userFolder == LocalStore.Folder ? user : null;

		public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
		{
			string error = CheckEmail(email);
			if (error == null && (password ?? string.Empty).Length < 6)
			{
				error = "The given password is invalid. [ Password should be at least 6 characters ]";
			}
			JObject store = LocalStore.Load(StoreFile);
			JObject users = Users(store);
			if (error == null && FindByEmail(users, email) != null)
			{
				error = "The email address is already in use by another account.";
			}
			if (error != null)
			{
				return Task.FromException<FirebaseUser>(new FirebaseException(error));
			}
			string uid = NewUserId();
			users[uid] = new JObject
			{
				["email"] = email.Trim(),
				["password"] = Hash(password),
				["displayName"] = string.Empty,
				["emailVerified"] = false
			};
			LocalStore.Save(StoreFile, store);
			return Task.FromResult(SignIn(uid, (JObject)users[uid]));
		}

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			JObject store = LocalStore.Load(StoreFile);
			JObject users = Users(store);
			string uid;
			if (credential.facebookToken != null)
			{
				JObject fbUser = Facebook.Unity.FB.UserForToken(credential.facebookToken);
				if (fbUser == null)
				{
					return Task.FromException<FirebaseUser>(new FirebaseException("The supplied auth credential is malformed or has expired."));
				}
				uid = "facebook-" + (string)fbUser["id"];
				if (users[uid] == null)
				{
					users[uid] = new JObject
					{
						["displayName"] = fbUser["name"],
						["photoUrl"] = Facebook.Unity.FB.PictureUrl((string)fbUser["id"]),
						["emailVerified"] = false
					};
					LocalStore.Save(StoreFile, store);
				}
			}
			else
			{
				string error = CheckEmail(credential.email);
				JProperty account = error == null ? FindByEmail(users, credential.email) : null;
				if (error == null && account == null)
				{
					error = "There is no user record corresponding to this identifier. The user may have been deleted.";
				}
				if (error == null && (string)account.Value["password"] != Hash(credential.password))
				{
					error = "The password is invalid or the user does not have a password.";
				}
				if (error != null)
				{
					return Task.FromException<FirebaseUser>(new FirebaseException(error));
				}
				uid = account.Name;
			}
			return Task.FromResult(SignIn(uid, (JObject)users[uid]));
		}

		public Task SendPasswordResetEmailAsync(string email)
		{
			string error = CheckEmail(email);
			if (error == null && FindByEmail(Users(LocalStore.Load(StoreFile)), email) == null)
			{
				error = "There is no user record corresponding to this identifier. The user may have been deleted.";
			}
			if (error != null)
			{
				return Task.FromException(new FirebaseException(error));
			}
			// Unlike Firebase, which mails a link for setting a new password, this stub sends
			// nothing: it only logs the address and leaves the stored password hash unchanged.
			Debug.Log("Firebase: password reset e-mail sent to " + email.Trim());
			return Task.CompletedTask;
		}

		public void SignOut()
		{
			if (user != null)
			{
				user = null;
				RaiseStateChanged();
			}
		}

		/// <summary>Signs the account in; the same user object is kept when it is already the signed-in one.</summary>
		FirebaseUser SignIn(string uid, JObject account)
		{
			if (CurrentUser == null || CurrentUser.UserId != uid)
			{
				user = new FirebaseUser(uid);
				userFolder = LocalStore.Folder;
				RaiseStateChanged();
			}
			user.Read(account);
			return user;
		}

		void RaiseStateChanged()
		{
			PlayerLoopTasks.Post(() => StateChanged?.Invoke(this, EventArgs.Empty));
		}

		static string CheckEmail(string email)
		{
			return email != null && EmailFormat.IsMatch(email.Trim()) ? null : "The email address is badly formatted.";
		}

		internal static JObject Users(JObject store)
		{
			if (!(store["users"] is JObject users))
			{
				users = new JObject();
				store["users"] = users;
			}
			return users;
		}

		static JProperty FindByEmail(JObject users, string email)
		{
			return users.Properties().FirstOrDefault(p => string.Equals((string)p.Value["email"], email.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		static string Hash(string password)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
		}

		static string NewUserId()
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, 28).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray());
		}
	}

	/// <summary>A signed-in account.</summary>
	public sealed class FirebaseUser
	{
		public string UserId { get; }
		public string DisplayName { get; private set; }
		public string Email { get; private set; }
		public bool IsEmailVerified { get; private set; }
		/// <summary>Null when the account has no photo (e-mail accounts).</summary>
		public Uri PhotoUrl { get; private set; }

		internal FirebaseUser(string uid)
		{
			UserId = uid;
		}

		internal void Read(JObject account)
		{
			DisplayName = (string)account["displayName"] ?? string.Empty;
			Email = (string)account["email"];
			IsEmailVerified = (bool?)account["emailVerified"] ?? false;
			string photo = (string)account["photoUrl"];
			PhotoUrl = string.IsNullOrEmpty(photo) ? null : new Uri(photo);
		}

		public Task UpdateUserProfileAsync(UserProfile profile)
		{
			JObject account = Account(out JObject store);
			if (profile.DisplayName != null)
			{
				account["displayName"] = profile.DisplayName;
				DisplayName = profile.DisplayName;
			}
			LocalStore.Save(FirebaseAuth.StoreFile, store);
			return Task.CompletedTask;
		}

		public Task SendEmailVerificationAsync()
		{
			JObject account = Account(out JObject store);
			if (Email == null)
			{
				return Task.FromException(new FirebaseException("This account has no e-mail address."));
			}
			account["emailVerified"] = true;
			LocalStore.Save(FirebaseAuth.StoreFile, store);
			Debug.Log("Firebase: verification e-mail sent to " + Email + " (counts as followed; verified from the next sign-in)");
			return Task.CompletedTask;
		}

		JObject Account(out JObject store)
		{
			store = LocalStore.Load(FirebaseAuth.StoreFile);
			JObject users = FirebaseAuth.Users(store);
			if (!(users[UserId] is JObject account))
			{
				account = new JObject();
				users[UserId] = account;
			}
			return account;
		}
	}

	/// <summary>Profile fields to change.</summary>
	public sealed class UserProfile
	{
		/// <summary>
		/// The Firebase SDK's UserProfile also carries a PhotoUrl. This stub has only DisplayName,
		/// so a profile update can never change the photo.
		/// </summary>
		public string DisplayName { get; set; }
	}

	/// <summary>What a sign-in presents: an e-mail and password, or a Facebook access token.</summary>
	public sealed class Credential
	{
		internal string email;
		internal string password;
		internal string facebookToken;
	}

	public static class EmailAuthProvider
	{
		public static Credential GetCredential(string email, string password)
		{
			return new Credential { email = email, password = password };
		}
	}

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			return new Credential { facebookToken = accessToken ?? string.Empty };
		}
	}

	/// <summary>Phone sign-in; the game only fetches the instance.</summary>
	public sealed class PhoneAuthProvider
	{
		public static PhoneAuthProvider GetInstance(FirebaseAuth auth)
		{
			// The auth argument is ignored, and each call returns a new instance with no members.
			// The Firebase SDK's provider is bound to the given auth and offers phone-number
			// verification.
			return new PhoneAuthProvider();
		}
	}
}
