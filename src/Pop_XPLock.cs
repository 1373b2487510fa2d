/*
 * Shows a lock badge for an XP level: the label is one-based, and the lock overlay and button
 * follow whether the player has reached that level.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Pop_XPLock : MonoBehaviour
{
	[SerializeField] TextMeshProUGUI xpText;
	[SerializeField] Button button;
	[SerializeField] GameObject innerGO;

	public void Init( int xpLevel )
	{
		int levelNumber = xpLevel + 1;
		xpText.text = levelNumber.ToString();

		int playerXpLevel = GameVars.bingo.GetXPLevel();

		// Example: xpLevel 4 shows 5 and unlocks at player level 4 or above.
		if ( playerXpLevel >= xpLevel )
		{
			innerGO.SetActive( false );
			if ( button != null ) button.interactable = true;
		}
		else 
		{
			innerGO.SetActive( true );
			if ( button != null ) button.interactable = false;
		}
	}

}
