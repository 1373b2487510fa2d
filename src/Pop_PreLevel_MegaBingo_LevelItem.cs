/*
 * Holds the UI references for one mega bingo level row cloned by the pre-level screen: its name,
 * three line-win labels, play cost and button, lock overlay with an XP label, and background
 * images.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Pop_PreLevel_MegaBingo_LevelItem : MonoBehaviour {

	[SerializeField] [AdvancedInspector.Group("Bonuses")] public TextMeshProUGUI text_levelName;

	[SerializeField] [AdvancedInspector.Group("Bonuses")] public TextMeshProUGUI text_bonus2;
	[SerializeField] [AdvancedInspector.Group("Bonuses")] public TextMeshProUGUI text_bonus3;
	[SerializeField] [AdvancedInspector.Group("Bonuses")] public TextMeshProUGUI text_bonus4;


	[SerializeField] [AdvancedInspector.Group("Play")] public TextMeshProUGUI text_play_cost;
	[SerializeField] [AdvancedInspector.Group("Play")] public Button button_play;

	[SerializeField] [AdvancedInspector.Group("Lock")] public GameObject lockedGO;
	[SerializeField] [AdvancedInspector.Group("Lock")] public TextMeshProUGUI xpLevelText;

	[SerializeField] [AdvancedInspector.Group("Background")] public Image backgroundGradientImage;
	[SerializeField] [AdvancedInspector.Group("Background")] public RawImage backgroundPatternRawImage;

	/// <summary>
	/// Copied from LevelInfo.XpLevel; the screen locks the row while the player's XP level is below
	/// this value minus one.
	/// </summary>
	public int xpLevelRequired;
	/// <summary>
	/// The row's position in levelInfo_MegaBingo; the play cost, win amounts and selected mega zone
	/// are looked up by it.
	/// </summary>
	public int index;
}
