/*
 * A button that logs the user out directly through the SDK, without going through FacebookHelper
 * and without an analytics event.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookLogoutButton : MonoBehaviour
{
#pragma warning disable 649
	[SerializeField] Button button;
#pragma warning restore 649

	void Start ()
	{
		UIHelper.AddButton(button, ButtonPressed, true);
	}

	void ButtonPressed(GameObject go)
	{
		Logout();
	}

	void Logout()
	{
		Debug.Log("Logout pressed");
		Facebook.Unity.FB.LogOut();
	}

}
