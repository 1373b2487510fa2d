/*
 * A login button that starts SDK initialization as soon as it awakes, then hides a login panel
 * once a user is logged in.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookLoginButton : MonoBehaviour
{
#pragma warning disable 649
	[SerializeField] Button button;
	[SerializeField] GameObject facebookLoginGO;
#pragma warning restore 649

	void Awake()
	{
		TNAnalytics.LogEvent("Facebook","InitFacebook","");
		FacebookHelper.Inst().InitFacebook();
	}
	void Start ()
	{
		UIHelper.AddButton(button, ButtonPressed, true);
	}
	
	void Update ()
	{
		// Checked every frame, so the panel hides whenever the asynchronous login finishes.
		// Nothing here shows the panel again.
		if(Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
		{
			facebookLoginGO.SetActive(false);
		}
	}

	void ButtonPressed(GameObject go)
	{
		TNAnalytics.LogEvent("Facebook","Login","");
		FacebookHelper.Inst().Login();
	}
}
