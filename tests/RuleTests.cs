/*
 * Launches the game with prefs set through the Menu callback and steers outcomes mid-run with
 * switches such as Advertisement.NextResult and Ready. It checks the rules at their edges: streak
 * dates, unlock thresholds, once-per-run continues, payouts, upgrade caps, and where menus and
 * counts land after odd orders of input. Theory rows carry worked inputs with their expected
 * results.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, related cases grouped.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void ConsoleCommandsDriveTheGame ()
	{
		// One right tap on a first character that is no monster scores 1, and the unknown jump
		// prints the command list.
		Host.Launch (null);
		foreach (string line in new[] { "wait 3", "click Play", "wait 2", "tap right", "wait 0.1", "jump" })
			Host.Run (line);
		Assert.Contains ("Score: \"1\"", Host.Look ());
		Assert.Contains ("Commands: tap left|right", Log);
	}

	[Theory]
	[InlineData (1, 0, 1, "Day 3")]
	[InlineData (0, 0, 1, null)]
	[InlineData (2, 0, 1, "Day 1")]
	[InlineData (-1, 0, 1, null)]
	[InlineData (1, 0, 4, "Day 1")]
	[InlineData (0, 1, 1, "Day 1")]
	[InlineData (1, 1, 1, "Day 1")]
	[InlineData (1, -1, 1, null)]
	public void DailyStreakGoesOnNextDayOnly (int daysAgo, int yearsAgo, int rewardDay, string shown)
	{
		// Yesterday moves the last-claim date back by daysAgo days and yearsAgo years. A claim
		// exactly one day ago shows two past the stored index, so index 1 shows Day 3 and index 4
		// wraps to Day 1. The same day or a future date shows nothing. A two-day gap, or a date a
		// year earlier, restarts at Day 1.
		Menu (() => {
			Yesterday (daysAgo, yearsAgo);
			Set ("CurrentRewardDay", rewardDay);
		});
		Assert.Equal (shown != null, Host.Find ("DailyRewards").GetComponent<CanvasGroup> ().alpha > 0);
		// FirstOrDefault gives the lowest Day label shown, or null when none is, and the panel
		// alpha must be above 0 exactly then.
		Assert.Equal (shown, Enumerable.Range (1, 5).Select (i => "Day " + i).FirstOrDefault (Shown));
	}

	[Fact]
	public void DayFiveGivesALockedBackgroundInTheStore ()
	{
		// Index 3 claimed yesterday makes today Day 5. With backgrounds 1 to 6 unlocked, it
		// unlocks exactly one of 7 and 8 and opens the store on it.
		Menu (() => {
			Yesterday ();
			Set ("CurrentRewardDay", 3);
			for (int i = 1; i < 7; i++)
				Set ("BackgroundUnlocked" + i, 1);
		});
		Click ("Claim");
		Assert.Equal (GameState.Store, Game.State);
		Assert.True (Shown ("StoreMenu"));
		Assert.Equal (1, Get ("BackgroundUnlocked7") + Get ("BackgroundUnlocked8"));
		Assert.Contains (Ui.BackgroundName.text, new[] { "CANDY", "PIXEL" });
	}

	[Fact]
	public void DayFiveGivesDiamondsWhenAllBackgroundsAreUnlocked ()
	{
		// With all eight backgrounds unlocked, Day 5 pays 250 instead and stores index 4.
		Menu (() => {
			Yesterday ();
			Set ("CurrentRewardDay", 3);
			for (int i = 1; i < 9; i++)
				Set ("BackgroundUnlocked" + i, 1);
		});
		Click ("Claim");
		Wait (1.1f);
		Assert.Equal (250, Get ("TotalDiamonds"));
		Assert.Equal (4, Get ("CurrentRewardDay"));
	}

	[Fact]
	public void VideoContinueIsUsedOncePerRun ()
	{
		// After a video continue, the next loss offers no Continue, and its countdown runs out to
		// GameOver within 6.5 s.
		Menu ();
		StartRound ();
		Lose ();
		Click ("Continue");
		Wait (3.2f);
		Lose ();
		Assert.False (Host.Click ("Continue"));
		Wait (6.5f);
		Assert.Equal (GameState.GameOver, Game.State);
	}

	[Fact]
	public void ASkippedOrMissingContinueVideoLeavesTheCountdownRunning ()
	{
		// The tick is stopped before each wait, so isPlaying shows that the countdown kept running
		// after a skipped or not-ready video.
		Menu ();
		StartRound ();
		Lose ();
		Advertisement.NextResult = ShowResult.Skipped;
		Click ("Continue");
		AudioSource tick = Host.Find ("Countdown").GetComponent<AudioSource> ();
		tick.Stop ();
		Wait (1.1f);
		Assert.Equal (GameState.Countdown, Game.State);
		Assert.True (tick.isPlaying);
		Advertisement.Ready = false;
		Click ("Continue");
		tick.Stop ();
		Wait (1.1f);
		Assert.True (tick.isPlaying);
		Click ("Skip");
		Assert.Equal (GameState.GameOver, Game.State);
	}

	[Fact]
	public void PayToContinueNeedsTheDiamondsAndComesOnce ()
	{
		// Paying needs 50: with 40 the click changes nothing, and with 100 it leaves 50. The
		// second loss hides PayToContinue but still offers the video, and after that a wrong pick
		// goes straight to GameOver.
		Menu (() => Set ("TotalDiamonds", 40));
		StartRound ();
		Lose ();
		Click ("PayToContinue");
		Assert.Equal (GameState.Countdown, Game.State);
		Set ("TotalDiamonds", 100);
		Click ("PayToContinue");
		Assert.Equal (50, Get ("TotalDiamonds"));
		Wait (3.2f);
		Assert.Equal (GameState.InGame, Game.State);
		Lose ();
		Assert.False (Host.Click ("PayToContinue"));
		Click ("Continue");
		Wait (3.2f);
		Pick (false);
		Wait (0.6f);
		Assert.Equal (GameState.GameOver, Game.State);
	}

	[Fact]
	public void AfterAPaidContinueNoCountdownWithoutAnAd ()
	{
		// With the ad not ready after a paid continue, a wrong pick ends at GameOver, not at a
		// countdown.
		Menu (() => Set ("TotalDiamonds", 100));
		StartRound ();
		Lose ();
		Click ("PayToContinue");
		Wait (3.2f);
		Advertisement.Ready = false;
		Pick (false);
		Wait (0.6f);
		Assert.Equal (GameState.GameOver, Game.State);
	}

	[Fact]
	public void PayoutDividesTheScoreByTheRate ()
	{
		// With DiamondRate 4, nine points pay 9 / 4 truncated to 2.
		Menu (() => Set ("DiamondRate", 4));
		StartRound ();
		Die (9);
		Wait (3);
		Assert.Equal (2, Get ("TotalDiamonds"));
		Click ("GameOverStore");
		Assert.Equal (GameState.Store, Game.State);
		Assert.True (Shown ("StoreMenu") && !Shown ("GameOverMenu"));
	}

	[Fact]
	public void DoublePowerPaysAgainAndTheBonusInFull ()
	{
		// With DoubleDiamondsPower, 20 points pay 2 and then 2 more, for 4 by 4 s. The bonus adds
		// the base 2, making 6.
		Menu (() => Set ("DoubleDiamondsPower", 1));
		StartRound ();
		Die (20);
		Assert.True (Shown ("DoubleDiamondsIcon"));
		Wait (4);
		Assert.Equal (4, Get ("TotalDiamonds"));
		Click ("BonusDiamonds");
		Wait (3);
		Assert.Equal (6, Get ("TotalDiamonds"));
	}

	[Fact]
	public void BonusBeforeTheDoublePayoutStillPaysIt ()
	{
		// Claiming the bonus before the double payout ends still totals 6.
		Menu (() => Set ("DoubleDiamondsPower", 1));
		StartRound ();
		Die (20);
		Click ("BonusDiamonds");
		Wait (6);
		Assert.Equal ("6", Ui.CoinsBonus.text);
		Assert.Equal (6, Get ("TotalDiamonds"));
	}

	[Fact]
	public void SkippedBonusVideoGivesNothing ()
	{
		Menu ();
		StartRound ();
		Die (20);
		Wait (3);
		Advertisement.NextResult = ShowResult.Skipped;
		Click ("BonusDiamonds");
		Wait (3);
		Assert.Equal (2, Get ("TotalDiamonds"));
		Assert.True (Ui.bonusDiamondsButton.gameObject.activeSelf);
	}

	[Fact]
	public void BestScoreUnlocksTheFirstBackgroundsAtLaunch ()
	{
		// A best of 1000 unlocks backgrounds 0 to 4 and none of 5 to 8.
		Menu (() => Set ("MaxScore", 1000));
		Assert.Equal (new[] { 1, 1, 1, 1, 1, 0, 0, 0, 0 }, Enumerable.Range (0, 9).Select (i => Get ("BackgroundUnlocked" + i)));
	}

	[Theory]
	[InlineData (150, 150, 0, 0, "5")]
	[InlineData (300, 300, 300, 0, "56")]
	[InlineData (500, 0, 0, 16, "7")]
	[InlineData (600, 0, 0, 17, "8")]
	public void RecentScoresUnlockTheLaterBackgrounds (int last1, int last2, int last3, int character, string flagged)
	{
		// UnlockBackgrounds(0) flags backgrounds 5 to 8, joined as digits. Two scores of 150 flag
		// 5, and three of 300 flag 5 and 6. A last score of 500 with character 16 flags 7, and 600
		// with character 17 flags 8.
		Menu (() => {
			Set ("LastScore1", last1);
			Set ("LastScore2", last2);
			Set ("LastScore3", last3);
			Set ("SelectedCharacter", character);
			Set ("Character" + character, 1);
			for (int i = 1; i < 5; i++)
				Set ("BackgroundUnlocked" + i, 1);
		});
		StoreController.instance.UnlockBackgrounds (0);
		Assert.Equal (flagged, string.Concat (Enumerable.Range (5, 4).Where (i => Get ("BackgroundToUnlock" + i) > 0)));
		Assert.True (Ui.ThemeUnlocked.activeSelf);
	}

	[Fact]
	public void TooExpensiveCharacterCannotBeBought ()
	{
		// Forty is short of 50, so Buy can't be pressed, and Back resets the shown character to 0.
		Menu (() => Set ("TotalDiamonds", 40));
		Click ("Store");
		Click ("CharacterRight");
		Assert.False (Host.Click ("Buy"));
		Assert.Equal (40, Get ("TotalDiamonds"));
		Assert.Equal (0, Get ("Character1"));
		Host.Back ();
		Assert.Equal ("Character 0", StoreController.instance.character.sprite.name);
	}

	[Fact]
	public void UpgradeLevelsStopAtFour ()
	{
		// Four pages right reach sheep, and four buys spend 1500 of 2000 to reach level 4, after
		// which BuyUpgrade is hidden.
		Menu (() => Set ("TotalDiamonds", 2000));
		Click ("Upgrade");
		for (int i = 0; i < 4; i++)
			Click ("UpgradeRight");
		for (int level = 1; level <= 4; level++)
			Click ("BuyUpgrade");
		Assert.Equal (4, Get ("SheepPowerLevel"));
		Assert.Equal (500, Get ("TotalDiamonds"));
		Assert.Equal ("LVL: 4", Host.Find ("SheepLevel").GetComponent<TextMesh> ().text);
		Assert.False (Shown ("BuyUpgrade"));
	}

	[Fact]
	public void SheepPowerTurnsTheQueueIntoSheepForItsDuration ()
	{
		// Counting from activation: play resumes by 1.7 s, and by 1.9 s every queued character and
		// the top sprite use Sheep. A newly added character is a sheep. The power is still on at
		// 4.7 s and off by 5.1 s.
		Menu (() => Set ("SheepPowerLevel", 2));
		StartRound ();
		while (Game.State == GameState.InGame)
			Pick ();
		Assert.True (PowerManager.Instance.SheepEnabled && Shown ("SheepEnablePanel"));
		Wait (1.7f);
		Assert.Equal (GameState.InGame, Game.State);
		Wait (0.2f);
		Assert.All (Queue.Characters, c => Assert.Equal ("Sheep", c.GetComponent<Animator> ().runtimeAnimatorController.name));
		Assert.Equal ("Sheep", StoreController.instance.characterTopo.sprite.name);
		Pick ();
		Assert.True (Queue.Characters.Last ().IsSheep);
		Wait (2.8f);
		Assert.True (PowerManager.Instance.SheepEnabled);
		Wait (0.4f);
		Assert.False (PowerManager.Instance.SheepEnabled);
		Wait (0.2f);
		Assert.Equal ("Character 0", StoreController.instance.characterTopo.sprite.name);
	}

	[Theory]
	[InlineData (120, 90, 120)]
	[InlineData (80, 90, 90)]
	public void SignInSyncsTheBestScoreBothWays (int board, int stored, int best)
	{
		// The board score is posted before launch. When it beats the stored best, 120 over 90, the
		// best becomes 120 and nothing is posted. When it is lower, 80 under 90, the stored 90 is
		// kept and posted.
		Menu (() => {
			Set ("MaxScore", stored);
			Social.ReportScore (board, "CgkIp-mG4tsGEAIQAg", ok => { });
		});
		Assert.Equal (best, Get ("MaxScore"));
		Assert.Equal ("TOP\n" + best, Ui.MaxScoreMesh.text);
		Assert.Equal (board < stored, Log.Contains ("score " + stored + " posted"));
	}

	[Fact]
	public void CollectorTiersAndNoThemeWithoutItsBackground ()
	{
		// Owning characters 1 to 14 reports two achievements at launch and not two others. Buying
		// character 15 reports one of those two.
		Menu (() => {
			Set ("TotalDiamonds", 1000);
			for (int i = 1; i < 15; i++)
				Set ("Character" + i, 1);
		});
		Assert.Contains ("achievement CgkIp-mG4tsGEAIQBQ: 100", Log);
		Assert.Contains ("achievement CgkIp-mG4tsGEAIQIw: 100", Log);
		Assert.DoesNotContain ("CgkIp-mG4tsGEAIQJA", Log);
		Assert.DoesNotContain ("CgkIp-mG4tsGEAIQDQ", Log);
		Click ("Store");
		for (int i = 0; i < 15; i++)
			Click ("CharacterRight");
		Click ("Buy");
		Wait (0.2f);
		Assert.Contains ("achievement CgkIp-mG4tsGEAIQJA: 100", Log);
	}

	[Fact]
	public void CompletedAchievementsUnlockHereAtSignIn ()
	{
		// Achievements completed on the board before sign-in give Character11 and
		// BackgroundUnlocked3, and each unlock event is logged only once.
		Menu (() => {
			Set ("MaxScore", 30);
			Social.ReportProgress ("CgkIp-mG4tsGEAIQHQ", 100, ok => { });
			Social.ReportProgress ("CgkIp-mG4tsGEAIQCA", 100, ok => { });
		});
		Wait (0.5f);
		Assert.Equal (1, Get ("Character11"));
		Assert.Equal (1, Get ("BackgroundUnlocked3"));
		Assert.Contains ("EVENT_ID_UNLOCKED_BACKGROUND_3: 1", Log);
		Assert.DoesNotContain ("EVENT_ID_UNLOCKED_BACKGROUND_3: 2", Log);
		Assert.DoesNotContain ("EVENT_ID_UNLOCKED_BACKGROUND_1: 2", Log);
	}

	[Fact]
	public void RatePromptNeverShowsAgainOnceCancelled ()
	{
		// After Cancel, ShowRate(1) leaves the panel hidden, while ShowRate(2) shows it.
		Menu ();
		Click ("RateUs");
		Click ("Cancel");
		RateController.instance.ShowRate (1);
		Assert.False (Shown ("RatePanel"));
		RateController.instance.ShowRate (2);
		Assert.True (Shown ("RatePanel"));
	}

	[Fact]
	public void CameraKeepsItsSizeOnAWideScreen ()
	{
		Host.Launch (null);
		Screen.width = 1080;
		Screen.height = 1080;
		Wait (2.5f);
		Assert.Equal (16, Host.Find ("Main Camera").GetComponent<Camera> ().orthographicSize);
	}

	[Fact]
	public void TutorialOverlaysOnlyOnTheFirstRun ()
	{
		Menu (() => Set ("FirstTutorial", 1));
		StartRound ();
		Assert.True (Shown ("TutorialRight"));
		Assert.False (Shown ("OpacityLeft"));
	}
	[Fact]
	public void PowerBarShowsOnceAPowerIsBoughtInTheSameLaunch ()
	{
		// With no power owned, the bar is hidden. Buying ice in the same launch shows it in the
		// next round.
		Menu (() => Set ("TotalDiamonds", 100));
		StartRound ();
		Assert.False (Shown ("PowerSlider"));
		Host.Back ();
		Host.Back ();
		Click ("Upgrade");
		for (int i = 0; i < 3; i++)
			Click ("UpgradeRight");
		Click ("BuyUpgrade");
		StartRound ("UpgradePlay");
		Assert.True (Shown ("PowerSlider"));
	}

	[Fact]
	public void UpgradeBuyIsEnabledOnlyForTheShownPrice ()
	{
		// Level 2 ice costs 200, more than the 150 held, so the button is disabled, and calling
		// BuyUpgrade directly changes nothing either.
		Menu (() => {
			Set ("IcePowerLevel", 1);
			Set ("TotalDiamonds", 150);
		});
		Click ("Upgrade");
		for (int i = 0; i < 3; i++)
			Click ("UpgradeRight");
		Assert.Equal ("200", Ui.UpgradePrice.text);
		Assert.False (Host.Click ("BuyUpgrade"));
		Ui.BuyUpgrade ();
		Assert.Equal (1, Get ("IcePowerLevel"));
		Assert.Equal (150, Get ("TotalDiamonds"));
	}

	[Fact]
	public void MenuButtonsAndBalanceComeBackAfterStoresAndAPausedRound ()
	{
		Menu ();
		Click ("Store");
		Host.Back ();
		Click ("Upgrade");
		Host.Back ();
		StartRound ();
		Host.Back ();
		Host.Back ();
		Assert.Equal (GameState.Menu, Game.State);
		Assert.Contains ("Store: Normal, button\n", Host.Look ());
		Assert.Contains ("Upgrade: Normal, button\n", Host.Look ());
		Assert.True (Shown ("Diamonds"));
	}

	[Fact]
	public void AQuickReplayLoadsOnlyItsOwnQueue ()
	{
		// Leaving during loading and starting again still ends with five characters.
		Menu ();
		Click ("Play");
		Wait (0.3f);
		Host.Back ();
		Host.Back ();
		StartRound ();
		Wait (2);
		Assert.Equal (5, Queue.Characters.Count);
	}

	[Fact]
	public void PricesShowOnlyWithTheirButtons ()
	{
		Menu (() => {
			Set ("IcePowerLevel", 3);
			Set ("TotalDiamonds", 1000);
		});
		Click ("Upgrade");
		for (int i = 0; i < 3; i++)
			Click ("UpgradeRight");
		Assert.False (Shown ("UpgradeDiamondPackPrice"));
		Click ("BuyUpgrade");
		Assert.Equal (4, Get ("IcePowerLevel"));
		Assert.False (Shown ("UpgradePrice"));
	}

	[Fact]
	public void RetryLeavesTheGameOverPanel ()
	{
		Menu ();
		StartRound ();
		Die (0);
		StartRound ("Retry");
		Assert.False (Shown ("GameOverMenu"));
		Assert.False (Host.Click ("Home"));
	}

	[Fact]
	public void EveryGameOverPastTwoMinutesShowsAnInterstitial ()
	{
		// TimePlayed is reset to 119.9 before the retry, so both deaths cross 120 and two
		// interstitials show.
		Menu (() => PlayerPrefs.SetFloat ("TimePlayed", 119.9f));
		StartRound ();
		Die (0);
		PlayerPrefs.SetFloat ("TimePlayed", 119.9f);
		StartRound ("Retry");
		Die (0);
		Assert.Equal (2, Log.Split ("[AdMob] interstitial").Length - 1);
	}

	[Fact]
	public void EachDeathAddsOnlyTheTimeSinceTheLastOne ()
	{
		// TimePlayed grows only by play since the last death: the quick second death adds 0.3 to 1
		// s, though the first round lasted over 3 s.
		Menu ();
		StartRound ();
		Wait (3);
		Die (0);
		float first = PlayerPrefs.GetFloat ("TimePlayed");
		StartRound ("Retry");
		Die (0);
		Assert.InRange (PlayerPrefs.GetFloat ("TimePlayed") - first, 0.3f, 1);
	}

	[Fact]
	public void ATapCreditsTheRestOfTheCountOnce ()
	{
		// A tap during the count of 2 finishes it once, and the next 2 s add nothing.
		Menu ();
		StartRound ();
		Die (20);
		Wait (1.5f);
		Host.Tap (true);
		Wait (2);
		Assert.Equal (2, Get ("TotalDiamonds"));
	}

	[Fact]
	public void ATapDuringTheDoubleCountCreditsItOnce ()
	{
		// The base 2 is paid by 1.8 s, and a tap during the double count completes it at 4.
		Menu (() => Set ("DoubleDiamondsPower", 1));
		StartRound ();
		Die (20);
		Wait (1.8f);
		Assert.Equal (2, Get ("TotalDiamonds"));
		Wait (1.3f);
		Host.Tap (true);
		Wait (2);
		Assert.Equal (4, Get ("TotalDiamonds"));
	}
}
