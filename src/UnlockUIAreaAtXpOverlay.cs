using UnityEngine;
using TMPro;
using AdvancedInspector;

/// <summary>
/// Covers a UI area until the player's level reaches xpRequired, then destroys itself.
/// </summary>
public class UnlockUIAreaAtXpOverlay : MonoBehaviour 
{ 
	[SerializeField] [Group("Settings")]
	public		int			xpRequired;
	[SerializeField] [Group("Settings")]
	private		string		message;

	[SerializeField] [Group("Links")]
	private		TextMeshProUGUI				lockXpText;
	[SerializeField] [Group("Links")]
	private		TextMeshProUGUI				messageText;
	
	void Start()
	{
		// the stored level is one lower than the displayed XP level, so compare against one less
		int xpLevelThingsAreUnlockedAt = xpRequired - 1;
		if(GameVars.bingo.GetXPLevel() >= xpLevelThingsAreUnlockedAt)
		{
			Destroy(gameObject);
			return;
		}
		
		messageText.text = message + " " + xpRequired.ToString();
		lockXpText.text = xpRequired.ToString();
	}
}
