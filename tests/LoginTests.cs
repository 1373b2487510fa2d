/*
 * Exercises the title screen's sign-in flows against the local Firebase auth and Facebook stores,
 * reading both the screen text and the store files. SignUp drives the e-mail window's sign-up
 * panel and is the first step of every test that needs an existing account. Where a test needs a
 * fresh title screen, it signs out and calls StartGame again. The tests cover sign-up, login,
 * password reset, Facebook login and logout, the single auth-state listener, and the window's
 * field checks.
 */
using Facebook.Unity;
using Xunit;

/// <summary>E-mail and Facebook login on the title screen, logout, and the sign-in listener.</summary>
public class LoginTests : HostTest
{
	/// <summary>
	/// SignUp's default e-mail and the login tests share this value, so a login always targets the
	/// account that SignUp created.
	/// </summary>
	const string Email = "annie@mail.example";

	/// <summary>Opens the e-mail window's sign-up panel, fills it and creates the account.</summary>
	string SignUp(string name = "Annie", string email = Email, string password = "secret12")
	{
		// The steps must run in this order: the window has to be open and switched to the sign-up
		// panel before its inputs exist to be typed into.
		return Do("click emailLoginButton", "click LOGIN_buttonSignup", "type SIGNUP_userNameInput " + name,
			"type SIGNUP_emailInput " + email, "type SIGNUP_passwordInput " + password, "click SIGNUP_buttonCreateAccount");
	}

	[Fact]
	public void SignUpSendsVerificationMailAndShowsThePlayerWithoutPhoto()
	{
		StartGame();
		SignUp();
		Assert.Contains("messageText: Verification email sent.", screen);
		Assert.Contains("LOGIN_buttonLogin", screen);
		Assert.Contains("loggedInText: Logged in as Annie", screen);
		// The auth store file marks the new account as verified. The recursive $.. path finds the
		// flag wherever the account sits in the JSON.
		Assert.True((bool)ReadStore("FirebaseAuth.json").SelectToken("$..emailVerified"));
		// The player has no photo: the logged-in area keeps running frame after frame.
		Do("click messageContinueButton", "wait 1");
		Assert.DoesNotContain("EXCEPTION", screen);
	}

	[Fact]
	public void LoginWithRightPasswordShowsPlayerAndPlayOpensMap()
	{
		StartGame();
		SignUp();
		// Signing out and then restarting gives a title screen with no current user, so the login
		// below starts from "Not Logged In".
		FirebaseHelper.SignOut();
		StartGame();
		Assert.Contains("textUserID: Not Logged In", screen);
		Do("click emailLoginButton", "type LOGIN_emailInput " + Email, "type LOGIN_passwordInput secret12", "click LOGIN_buttonLogin");
		Assert.Contains("messageText: Logged in successfully.", screen);
		Do("click messageContinueButton");
		// The login button disappearing shows that the e-mail window closed once the success
		// message was dismissed.
		Assert.DoesNotContain("LOGIN_buttonLogin", screen);
		Assert.Contains("loggedInText: Logged in as Annie", screen);
		Do("click loggedInPlayButton");
		Assert.Contains("== pop_scene_level_select ==", screen);
	}

	[Fact]
	public void PasswordResetAnswersForKnownAccountOnly()
	{
		StartGame();
		SignUp();
		Do("click messageContinueButton", "click LOGIN_buttonResetPassword");
		Assert.Contains("messageText: Password reset email has been sent", screen);
		// The second reset uses an e-mail that has no account. The expected error keeps the double
		// space that appears between the prefix and the auth message.
		Do("click messageContinueButton", "type LOGIN_emailInput nobody@mail.example", "click LOGIN_buttonResetPassword");
		Assert.Contains("errorText: Password reset encountered an error:  There is no user record", screen);
	}

	[Fact]
	public void FacebookLoginShowsPlayerNameAndPhoto()
	{
		StartGame();
		Do("click facebookLoginButton");
		Assert.True(FB.IsLoggedIn);
		Assert.Contains("loggedInText: Logged in as Local Player", screen);
		// The photo is asked for; with no network here the download fails and the default picture stays.
		Assert.Contains("Loading Image for https://graph.facebook.com/" + AccessToken.CurrentAccessToken.UserId + "/picture", screen);
	}

	[Fact]
	public void LogoutEndsOnlyTheFacebookSession()
	{
		StartGame();
		Do("click facebookLoginButton", "click facebookLogoutButton");
		// Only the Facebook session ends: FB.IsLoggedIn turns false, but the logged-in text still
		// names the player.
		Assert.False(FB.IsLoggedIn);
		Assert.Contains("Logout pressed", screen);
		Assert.Contains("loggedInText: Logged in as Local Player", screen);
	}

	[Fact]
	public void GameStartListensOnceForSignIn()
	{
		StartGame();
		// Starting the game twice must not register a second auth-state handler. Assert.Single on
		// the sign-in log line would catch a duplicate listener logging twice.
		StartGame();
		Do("click facebookLoginButton");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "AuthStateChanged: Signed in facebook-"));
		Assert.Contains("Adding handlers", screen);
		Assert.Contains("OnFinishedAuthentication", screen);
	}

	// ---- the window's checks ----

	[Theory]
	[InlineData("Annie", "annie@x", "secret12", "Invalid email address.")]
	[InlineData("Annie", Email, "", "Invalid password.")]
	[InlineData("Annie", Email, "has space", "Invalid password.")]
	[InlineData("Ann", Email, "secret12", "Invalid User Name.")]
	public void SignUpRefusesEmptyOrMalformedFields(string name, string email, string password, string error)
	{
		// Each row breaks exactly one field. The user name is refused at three letters, while
		// SignUp's five-letter default passes.
		StartGame();
		SignUp(name, email, password);
		Assert.Contains("errorText: " + error, screen);
		// A null store shows that the auth store was never written, so the refusal happens before
		// any account is created.
		Assert.Null(ReadStore("FirebaseAuth.json"));
	}

	[Fact]
	public void LoginRefusesEmptyFieldsAndWrongPassword()
	{
		StartGame();
		SignUp();
		// "type" with nothing after the field name leaves the e-mail empty, and an empty e-mail is
		// reported as invalid.
		Do("click messageContinueButton", "type LOGIN_emailInput ", "click LOGIN_buttonLogin");
		Assert.Contains("errorText: Invalid email address.", screen);
		Do("click errorContinueButton", "type LOGIN_emailInput " + Email, "type LOGIN_passwordInput wrongpass1", "click LOGIN_buttonLogin");
		Assert.Contains("errorText: LogIn encountered an error:  The password is invalid or the user does not have a password.", screen);
		// The wrong password shows only the error; no success message appears with it.
		Assert.DoesNotContain("messageText", screen);
	}
}
