/*
 * Drives an email-and-password account window on top of Firebase Auth, with a login view and a
 * signup view that take turns on screen, plus separate error and message popups. Each button
 * handler first checks its input locally through CheckAllValidation and only then calls Firebase.
 * Every Firebase continuation runs on the main thread, so it can update the UI. Results reach the
 * player through ShowMessage, which can store one callback that the popup's Continue button runs
 * before the popup closes. A successful signup sends a verification email and returns to the login
 * view. Login succeeds only for verified addresses, and the window then hides itself on Continue.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using AdvancedInspector;
using System;
using Stores;
using Firebase.Extensions;

public class FirebaseEmailLoginWindow : MonoBehaviour
{
    [SerializeField]
    [Group("General")]
    Button quitButton;

    [SerializeField]
    [Group("Error")]
    GameObject errorGO;
    [SerializeField]
    [Group("Error")]
    TMPro.TextMeshProUGUI errorText;
    [SerializeField]
    [Group("Error")]
    Button errorContinueButton;

    [SerializeField]
    [Group("Message")]
    GameObject messageGO;
    [SerializeField]
    [Group("Message")]
    TMPro.TextMeshProUGUI messageText;
    [SerializeField]
    [Group("Message")]
    Button messageContinueButton;

    [SerializeField]
    [Group("Login")]
    GameObject loginGO;
    [SerializeField]
    [Group("Login")]
    Button LOGIN_buttonResetPassword;
    [SerializeField]
    [Group("Login")]
    Button LOGIN_buttonSignup;
    [SerializeField]
    [Group("Login")]
    Button LOGIN_buttonLogin;
    [SerializeField]
    [Group("Login")]
    InputField LOGIN_emailInput;
    [SerializeField]
    [Group("Login")]
    InputField LOGIN_passwordInput;

    [SerializeField]
    [Group("Signup")]
    GameObject signupGO;
    [SerializeField]
    [Group("Signup")]
    Button SIGNUP_buttonCreateAccount;
    [SerializeField]
    [Group("Signup")]
    Button SIGNUP_buttonBackToLogin;
    [SerializeField]
    [Group("Signup")]
    InputField SIGNUP_emailInput;
    [SerializeField]
    [Group("Signup")]
    InputField SIGNUP_passwordInput;
    [SerializeField]
    [Group("Signup")]
    InputField SIGNUP_userNameInput;

    int state = 0;

    /// <summary>
    /// Inclusive bounds: lengths 4 through 32 and 8 through 32 pass. The same constants are built
    /// into the error texts, so the messages follow any change to them.
    /// </summary>
    const int minUsernameLength = 4, maxUsernameLength = 32;
    const int minPasswordLength = 8, maxPasswordLength = 32;

    /// <summary>
    /// Callback for the popup that is currently open. Every ShowMessage(true, ...) overwrites it,
    /// with null when no action is passed, so an older callback cannot fire for a newer message.
    /// </summary>
    System.Action showMessageAction;


    /// <summary>
    /// Wires each button and empties all five inputs. In non-final SKUs the login and signup fields
    /// are then prefilled with test values. The window ends on the login view with both popups
    /// hidden.
    /// </summary>
    private void Start()
    {
        state = 0;
        //SIGNUP
        UIHelper.AddButton(SIGNUP_buttonCreateAccount, SIGNUP_SignupPressed);
        UIHelper.AddButton(SIGNUP_buttonBackToLogin, SIGNUP_BackToLoginPressed);
        SIGNUP_emailInput.text = string.Empty;
        SIGNUP_passwordInput.text = string.Empty;
        SIGNUP_userNameInput.text = string.Empty;

        //LOGIN
        UIHelper.AddButton(LOGIN_buttonLogin, LOGIN_LoginPressed);
        UIHelper.AddButton(LOGIN_buttonSignup, LOGIN_SignupPressed);
        UIHelper.AddButton(LOGIN_buttonResetPassword, ResetPasswordPressed);
        LOGIN_emailInput.text = string.Empty;
        LOGIN_passwordInput.text = string.Empty;

        //ERROR
        UIHelper.AddButton(errorContinueButton, ErrorOrMessageContinuePressed);

        //MESSAGE
        UIHelper.AddButton(messageContinueButton, ErrorOrMessageContinuePressed);

        UIHelper.AddButton(quitButton, QuitPressed);

        if (!SKUHelper.IsFinal())
        {
            LOGIN_emailInput.text = "tester@studio.example";
            LOGIN_passwordInput.text = "TEST_PASSWORD";

            
            SIGNUP_emailInput.text = "tester@studio.example";
            SIGNUP_passwordInput.text = "TEST_PASSWORD";
            SIGNUP_userNameInput.text = "Test Player";
        }

        SetLoginActive(true);
        ShowMessage(false);
    }
    /// <summary>
    /// The login and signup views exclude each other: after any call exactly one of the two is
    /// active.
    /// </summary>
    void SetLoginActive(bool active)
    {
        loginGO.SetActive(active);
        signupGO.SetActive(!active);
    }
    /// <summary>
    /// Closing (active false) hides both popups and leaves the stored callback as it is. Opening
    /// shows only the panel chosen by isError and writes the text into that panel.
    /// </summary>
    void ShowMessage(bool active, string text = "", bool isError = false, Action action = null)
    {
        if(active)
        {
            showMessageAction = action;
            Debug.Log(text);
        }
        else
        {
            Debug.Log("closing message");
        }

        if (!active)
        {
            errorGO.SetActive(false);
            messageGO.SetActive(false);
            return;
        }

        if (isError)
        {
            errorGO.SetActive(true);
            errorText.text = text;
        }
        else
        {
            messageGO.SetActive(true);
            messageText.text = text;
        }
    }
    /// <summary>
    /// Keeps only the rest of the line after the last "Firebase.FirebaseException:" marker. For example,
    /// "System.AggregateException: ... Firebase.FirebaseException: The email address is badly
    /// formatted." becomes " The email address is badly formatted." with the leading space kept.
    /// Text without the marker is returned unchanged.
    /// </summary>
    string ErrorFromException(string original)
    {
        string key = "Firebase.FirebaseException:";
        if (!original.Contains(key))
            return original;

        int index = original.LastIndexOf(key);
        string newStr = original.Remove(0, index);
        newStr = newStr.Replace(key, string.Empty);

        return newStr.Split('\n')[0];
    }
    /// <summary>
    /// The popups are closed after the callback returns, so a popup opened from inside the callback
    /// would be hidden at once.
    /// </summary>
    void ErrorOrMessageContinuePressed()
    {
        if (showMessageAction != null)
            showMessageAction();

        ShowMessage(false);
    }
    /// <summary>
    /// Sends the login field's email, trimmed, with no local validation, so format errors come back
    /// as a faulted task.
    /// </summary>
    void ResetPasswordPressed()
    {
        var auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        var email = LOGIN_emailInput.text.Trim();
        // The branches test canceled, then faulted, then completed. IsCompleted is also true for
        // the first two states, so the last branch is reached only on success.
        auth.SendPasswordResetEmailAsync(email).ContinueWithOnMainThread(task => {
            if (task.IsCanceled)
            {
                ShowMessage(true, "Password reset was canceled.", true);
            }
            else if (task.IsFaulted)
            {
                ShowMessage(true, "Password reset encountered an error: " + ErrorFromException(task.Exception.ToString()), true);
            }
            else if (task.IsCompleted)
            {
                ShowMessage(true, "Password reset email has been sent");
            }

        });
    }
    void SIGNUP_BackToLoginPressed()
    {
        SetLoginActive(true);
    }
    void LOGIN_SignupPressed()
    {
        SetLoginActive(false);
    }
    void QuitPressed()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sends no request when a verified user is already signed in. The email is trimmed, but the
    /// password is passed exactly as typed. No user name is given to CheckAllValidation, so only
    /// email and password are checked.
    /// </summary>
    void LOGIN_LoginPressed()
    {
        if (FirebaseHelper.IsLoggedIn() && FirebaseHelper.GetUserEmailIsVerified())
        {
            ShowMessage(true, "Already Logged In", true);
            return;
        }
        string email, password;
        email = LOGIN_emailInput.text.Trim();
        password = LOGIN_passwordInput.text;

        if (!CheckAllValidation(email, password))
            return;

        var auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        var credential = Firebase.Auth.EmailAuthProvider.GetCredential(email, password);
        // The continuation runs on the main thread, which ShowMessage and the window's GameObject
        // calls need.
        auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(task => {
            if (task.IsCanceled)
            {
                ShowMessage(true, "LogIn was canceled.", true);
                return;
            }
            if (task.IsFaulted)
            {
                ShowMessage(true, "LogIn encountered an error: " + ErrorFromException(task.Exception.ToString()), true);
                return;
            }

            Firebase.Auth.FirebaseUser newUser = task.Result;

            // Firebase sign-in also succeeds for unverified accounts, so verification is checked
            // here. The guard at the start of this method also requires verification, so the same
            // user can press Login again after confirming the mail.
            if (newUser.IsEmailVerified == false)
            {
                ShowMessage(true, "Email is not yet verified. Please check your mail and try again.", true);
                return;
            }

            // The window closes only when the player presses Continue on this message, through the
            // stored callback.
            ShowMessage(true, "Logged in successfully.", false, LoggedInSuccessfullyCallback);
        });
    }
    void LoggedInSuccessfullyCallback()
    {
        Debug.Log("closed window");
        this.gameObject.SetActive(false);
    }
    bool ValidateEmailAddress(string email)
    {
        email = email.Trim();
        try
        {
            var regex = new Regex(@"^[-!#$%&'*+/0-9=?A-Z^_a-z{|}~](\.?[-!#$%&'*+/0-9=?A-Z^_a-z{|}~])*@[a-zA-Z](-?[a-zA-Z0-9])*(\.[a-zA-Z](-?[a-zA-Z0-9])*)+$");
            return regex.IsMatch(email);
        }
        catch (FormatException)
        {
            return false;
        }
    }
    /// <summary>
    /// Only the space character is rejected, so tabs pass. For example, "abc def12" fails,
    /// "abcdefgh" (8 characters) passes, and a 33-character password fails.
    /// </summary>
    bool ValidatePassword(string password)
    {
        if (password.Contains(" "))
            return false;

        if (password.Length < minPasswordLength)
            return false;

        if (password.Length > maxPasswordLength)
            return false;

        return true;
    }
    /// <summary>
    /// Counts raw characters without trimming, so " ab " (4 characters) passes.
    /// </summary>
    bool ValidateUserName(string userName)
    {
        if (userName.Length < minUsernameLength)
            return false;

        if (userName.Length > maxUsernameLength)
            return false;

        return true;
    }
    /// <summary>
    /// Null arguments are skipped. The checks run in the order email, password, user name. The
    /// first failure opens its error popup and returns false, so at most one error shows per press.
    /// </summary>
    bool CheckAllValidation(string emailText = null, string passwordText = null, string userNameText = null)
    {
        if (emailText != null)
        {
            var evalidation = ValidateEmailAddress(emailText);
            if (!evalidation)
            {
                ShowMessage(true, "Invalid email address. Please try again.", true);
                return false;
            }
        }
        if (passwordText != null)
        {
            var pvalidation = ValidatePassword(passwordText);
            if (!pvalidation)
            {
                ShowMessage(true, "Invalid password. Please use no spaces, and " + "be between " + minPasswordLength +
                    " and " + maxPasswordLength + " characters long.", true);
                return false;
            }
        }
        if (userNameText != null)
        {
            var uvalidation = ValidateUserName(userNameText);
            if (!uvalidation)
            {
                ShowMessage(true, "Invalid User Name. Please be between " + minUsernameLength +
                    " and " + maxUsernameLength + " characters long.", true);
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Creates the account, then sets the display name and requests a verification email. The
    /// profile update is started without waiting for it, and only the verification request's result
    /// is shown to the player.
    /// </summary>
    void SIGNUP_SignupPressed()
    {
        string email, password;
        email = SIGNUP_emailInput.text.Trim();
        password = SIGNUP_passwordInput.text;
        var userName = SIGNUP_userNameInput.text;

        if (!CheckAllValidation(email, password, userName))
            return;

        var auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        var phoneAuthProvider = Firebase.Auth.PhoneAuthProvider.GetInstance(auth);
        auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWithOnMainThread(task => {
            if (task.IsCanceled)
            {
                ShowMessage(true, "Signup was canceled.", true);
                return;
            }
            if (task.IsFaulted)
            {
                ShowMessage(true, "Signup encountered an error: " + ErrorFromException(task.Exception.ToString()), true);
                return;

            }

            // Firebase user has been created.
            Firebase.Auth.FirebaseUser newUser = task.Result;
            Debug.LogFormat("Firebase user created successfully: {0} ({1})", newUser.DisplayName, newUser.UserId);

            Firebase.Auth.UserProfile userProfile = new Firebase.Auth.UserProfile { DisplayName = userName };
            newUser.UpdateUserProfileAsync(userProfile);
            // On success the signup texts are copied into the login fields and the login view is
            // shown, so the player can log in right after verifying.
            newUser.SendEmailVerificationAsync().ContinueWithOnMainThread(task1 =>
            {
                if (task1.IsCanceled || task1.IsFaulted)
                {
                    // A faulted request appends the Firebase message to the text; a canceled one
                    // ends the text with a period instead.
                    ShowMessage(true, "Sending the verification email failed" + (task1.IsFaulted ? ":" + ErrorFromException(task1.Exception.ToString()) : "."), true);
                    return;
                }
                ShowMessage(true, "Verification email sent. Please check your mail and verfy your email address. Then log in here.");
                LOGIN_passwordInput.text = SIGNUP_passwordInput.text;
                LOGIN_emailInput.text = SIGNUP_emailInput.text;
                SetLoginActive(true);
            });
        });
    }
}
