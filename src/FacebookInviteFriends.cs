/*
 * A button that logs an analytics event and then asks the shared FacebookHelper to open the invite
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookInviteFriends : MonoBehaviour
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
		TNAnalytics.LogEvent("Facebook","InviteFriendsPressed","");
		FacebookHelper.Inst().InviteFriends();
	}
}
