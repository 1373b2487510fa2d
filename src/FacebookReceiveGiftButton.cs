/*
 * A debug button that asks FacebookHelper for pending gifts and logs how many there are and each
 * gift. Its callback also runs, with an empty list, when no user is logged in.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FacebookReceiveGiftButton : MonoBehaviour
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
		TestReceiveGift();
	}

	void TestReceiveGift()
	{
		FacebookHelper.Inst().GetPendingGifts(GetPendingGiftsCallback);
	}

	void GetPendingGiftsCallback(List<FBAPI_Gift> list )
	{
		Debug.Log("GetPendingGiftsCallback " + list.Count );
		foreach(FBAPI_Gift g in list )
		{
			Debug.Log(g.ToString());
		}
	}
}
