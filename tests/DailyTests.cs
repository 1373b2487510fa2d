/*
 * Covers the gem mine, the daily egg bonus and the daily and weekly tasks by moving the game's
 * clock through GameVars_Bingo's static day and second offsets. Screens are driven with HostTest's
 * commands, while Tasks.AddValue feeds task progress directly. The offsets are set before the
 * steps that read the time, and StartGame in between shows which values survive a restart.
 */
using System;
using Xunit;

/// <summary>
/// The gem mine, the daily eggs and the daily and weekly tasks. The game's clock is moved
/// with GameVars_Bingo's debug offsets; task progress is added as a round adds it.
/// </summary>
public class DailyTests : HostTest
{
	static GameVars_Bingo Bingo => GameVars.bingo;
	static Pop_TaskController Tasks => GlobalDatabase.GetAsset().taskController;

	/// <summary>Sets the game's clock to that many hours into the local day, days from today.</summary>
	static void Clock(int days, double hours)
	{
		GameVars_Bingo.dateTimeDayOffset = days;
		// The second offset is the target time of day minus the real one. For example, at a real
		// 10:00 (36000 s), hours 1.25 gives 4500 − 36000 = −31500, which moves 10:00 back to
		// 01:15. The cast to int drops any fraction of a second.
		GameVars_Bingo.dateTimeSecondOffset = (int)(hours * 3600 - DateTime.Now.TimeOfDay.TotalSeconds);
	}

	[Fact]
	public void MineShowsGemsReadyCollectPaysAndSavesVideoPays()
	{
		StartGame();
		Clock(0, 1.25);
		Do("click playButton", "click buttonMine");
		Assert.Contains("textBaseAmount: 24", screen);
		Assert.Contains("textAmountToCollect: 2/24", screen);
		// Only the prefix 00:44:5 is checked, because a few real seconds pass before the screen is
		// read.
		Assert.Contains("textTimeUntilNextGem: 00:44:5", screen);
		int gems = Bingo.GetGems();

		Do("click buttonCollect");
		Assert.Contains("textAmountToCollect: 0/24", screen);
		Assert.Equal(gems + 2, Bingo.GetGems());
		Do("click watchVideoButton");
		Assert.Contains("Ad: rewarded video shown", screen);
		// The video adds three gems on top of the two collected, five in all.
		Assert.Equal(gems + 5, Bingo.GetGems());

		StartGame();
		// The total must survive a restart, so both payments were saved.
		Assert.Equal(gems + 5, Bingo.GetGems());
	}

	[Fact]
	public void GemsAreMinedThroughTheDayUpToTheDailyAmountThenTheDayRestarts()
	{
		StartGame("pop_scene_the_mine");
		Clock(0, 1.25);
		Assert.Equal(2, Bingo.GemMine_GetNumGemsSinceDayStarted());
		Bingo.bonusDailyGems = 24;
		// With 24 bonus gems added to the daily amount, three are mined by the same hour. The
		// bonus is then reset so the later steps use the base 24.
		Assert.Equal(3, Bingo.GemMine_GetNumGemsSinceDayStarted());
		Bingo.bonusDailyGems = 0;

		Clock(1, 1.25);
		Do("wait 0.1");
		// A day later at the same hour, the whole daily amount of 24 is waiting and no next-gem
		// timer is shown.
		Assert.Contains("textAmountToCollect: 24/24", screen);
		Assert.Contains("textTimeUntilNextGem: ----", screen);
		int gems = Bingo.GetGems();
		Do("click buttonCollect");
		Assert.Equal(gems + 24, Bingo.GetGems());
		// Collecting empties yesterday's gems, and the new day's two mined by 01:15 remain.
		Assert.Contains("textAmountToCollect: 2/24", screen);
	}

	[Fact]
	public void DailyEggPaysThenVideoGivesSecondEggThenComeBackTomorrow()
	{
		StartGame();
		Do("click playButton", "click buttonDailyBonus", "wait 1");
		Assert.Contains("clickEggGO: Pick an egg", screen);
		// Gems and cash are added together because the egg may pay in either.
		int worth = Bingo.GetGems() + GameVars.GetCash();

		Do("click eggs3/button", "wait 4");
		Assert.Contains("textTitle: BONUS!", screen);
		Assert.True(Bingo.GetGems() + GameVars.GetCash() > worth);
		Do("click closeButton", "wait 2", "click watchVideoButton", "wait 1", "click eggs5/button", "wait 5", "click closeButton");
		Assert.Contains("eggBoxEggs1/filledGO: egg", screen);
		Assert.Contains("Come back tomorrow", screen);
		// Both eggs, the free one and the one from the video, are counted.
		Assert.Equal(2, Bingo.numEggsCollected);
	}

	[Fact]
	public void DailyEggComesOncePerUtcDayAlsoAfterARestart()
	{
		StartGame("pop_scene_daily_ball_bonus");
		Do("wait 1", "click eggs0/button", "wait 4", "click closeButton");
		// The last egg day is stored as the UTC day index, which the restart below is checked
		// against.
		Assert.Equal(Bingo.GetUTCDayIndex(), Bingo.dailyBingoNumberLastDay);

		StartGame("pop_scene_daily_ball_bonus");
		Assert.Contains("Come back tomorrow", screen);
		Assert.Contains("openGO: opened", screen);
		Assert.Contains("filledGO: egg", screen);

		// Moving the clock a day forward, with no other change, makes a fresh egg available after
		// the restart.
		GameVars_Bingo.dateTimeDayOffset = 1;
		StartGame("pop_scene_daily_ball_bonus");
		Do("wait 1");
		Assert.Contains("Pick an egg", screen);
		Assert.DoesNotContain("Come back tomorrow", screen);
	}

	[Fact]
	public void SixteenthEggFillsTheBoxWhichPaysADailyGemAndStartsANewBox()
	{
		StartGame("pop_scene_level_select");
		// Fifteen eggs are opened in box slots 0 to 14, so clicking egg 15 completes a sixteen-egg
		// box.
		for (int i = 0; i < 15; i++)
		{
			Bingo.eggsOpened[i] = true;
			Bingo.eggBoxIndices[i] = i;
		}
		Bingo.numEggsCollected = 15;
		int bonus = Bingo.bonusDailyGems;

		Do("click buttonDailyBonus", "wait 1", "click eggs15/button", "wait 4", "click closeButton", "wait 1");
		Assert.Contains("textTitle: Collected A Box Of Eggs", screen);
		Assert.Equal(bonus + 1, Bingo.bonusDailyGems);
		Do("click closeButton", "wait 1");
		// After the box's window is closed, the count restarts at zero and the new box shows no
		// opened eggs.
		Assert.Equal(0, Bingo.numEggsCollected);
		Assert.DoesNotContain("opened", screen);
	}

	[Fact]
	public void TasksShowProgressAndClaimPaysFinishedTasksAndMarksThemClaimed()
	{
		StartGame();
		Tasks.AddValue(Pop_TaskDef.Type.PlayXRounds, 3);
		Do("click playButton", "click buttonTasks");
		Assert.Contains("Play 3 rounds", screen);
		// Three rounds reach the daily goal of three, so the task is finished and can be claimed.
		Assert.Contains("3 / 3", screen);
		Assert.Contains("textTimeRemaining: Time Remaining : ", screen);
		int gems = Bingo.GetGems();

		Do("click buttonClaim");
		Assert.Contains("textTitle: Play 3 rounds", screen);
		// Claiming pays five gems for the finished task.
		Assert.Equal(gems + 5, Bingo.GetGems());
		Do("click closeButton");
		Assert.Contains(": claimed", screen);
		Assert.DoesNotContain("buttonClaim", screen);
		Do("click buttonWeekly");
		Assert.Contains("Play 25 rounds", screen);
		// The weekly task shows the same three rounds, counted toward 25.
		Assert.Contains("3 / 25", screen);
	}

	[Fact]
	public void ClaimedTaskStaysClaimedUntilItsDayResetsAndTheWeekResetsAfterSevenDays()
	{
		StartGame("pop_scene_level_select");
		Tasks.AddValue(Pop_TaskDef.Type.PlayXRounds, 2);
		Tasks.AddValue(Pop_TaskDef.Type.PlayXRounds, 5);
		// The daily level stops at its goal of 3, while the weekly level sums both additions: 2 +
		// 5 = 7.
		Assert.Equal(3, Bingo.dailyTaskLevels[0]);
		Assert.Equal(7, Bingo.weeklyTaskLevels[0]);

		Do("click buttonTasks", "click buttonClaim", "click closeButton");
		Tasks.AddValue(Pop_TaskDef.Type.PlayXRounds, 3);
		// A claimed daily task holds −1 and ignores further rounds, while the weekly level keeps
		// growing, 7 + 3 = 10.
		Assert.Equal(-1, Bingo.dailyTaskLevels[0]);
		Assert.Equal(10, Bingo.weeklyTaskLevels[0]);
		Assert.Equal(0, Tasks.GetNumUnclaimed());

		GameVars_Bingo.dateTimeDayOffset = 1;
		Do("wait 0.1");
		Assert.Contains("0 / 3", screen);
		// The next day clears the daily level back to 0 but leaves the weekly level at 10.
		Assert.Equal(0, Bingo.dailyTaskLevels[0]);
		Assert.Equal(10, Bingo.weeklyTaskLevels[0]);

		GameVars_Bingo.dateTimeDayOffset = 7;
		Do("wait 0.1");
		// At day seven the weekly level is cleared as well.
		Assert.Equal(0, Bingo.weeklyTaskLevels[0]);

		// Three days away: one reset brings the window up to today, so the first round counts 1 / 3.
		GameVars_Bingo.dateTimeDayOffset = 10;
		Tasks.AddValue(Pop_TaskDef.Type.PlayXRounds, 1);
		Assert.Equal((1, 1), (Bingo.dailyTaskLevels[0], Bingo.weeklyTaskLevels[0]));
	}
}
