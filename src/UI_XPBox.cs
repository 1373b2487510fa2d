/*
 * Shows the player's XP, the XP needed for the next level and the one-based level. It then eases
 * the fill bar from empty toward the normalized progress to the next level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_XPBox : MonoBehaviour 
{
	[SerializeField] TextMeshProUGUI 	xpLevelText;
	[SerializeField] TextMeshProUGUI 	xpText;
	[SerializeField] TextMeshProUGUI 	nextXpText;
	
	[SerializeField] Image 		XPImage;
	[SerializeField] Image 		fillImage;

	bool 		doRotate;
	
	float 		toLevel;
	float 		level;

	void Start()
	{
		doRotate = false;

		int xpLevel = GameVars.bingo.GetXPLevel();	

		xpText.text = GameVars.bingo.xp.ToString();
		nextXpText.text = GameVars.bingo.GetXpForXpLevel(xpLevel+1).ToString();
		xpLevelText.text = (xpLevel+1).ToString();

		level = 0;
		toLevel = GameVars.bingo.GetNormalizedDistanceToNextXPLevel();


	}

	void Update()
	{
		if(doRotate)
		{
		}

		// Each frame closes 5 × deltaTime of the remaining gap: at 0.02 s that is 10%, so a 0.8
		// gap moves 0.08.
		level += (toLevel - level) * 5 * Time.deltaTime;
		
		fillImage.fillAmount = level;
	}
}
