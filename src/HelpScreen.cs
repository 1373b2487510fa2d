/// <summary>
/// Which screen a help page belongs to (Pop_HelpOverlayPage.screenID).
/// </summary>
public enum HelpScreen
{
	Game,
	LevelSelect,
	PreLevel,
	PreLevelMegaBingo,
	Powerups,
	LevelOver,
	Shop,
	Stickers,
	Treasure,
	WheelOfFortune,
	DailyTasks,
	TheMine,
	PictureRevealer,
	SlotMachine,
	DailyBallBonus,
	CreatureCollection
}
