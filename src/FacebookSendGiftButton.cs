/*
 * A button that opens the gift dialog through FacebookHelper without a callback, so the send
 * result is never seen here.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookSendGiftButton : MonoBehaviour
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
		FacebookHelper.Inst().SendGift();
	}
}
