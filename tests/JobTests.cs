/*
 * Each fact launches the game through Host, sets prefs, then clicks, taps, waits and presses Back.
 * It asserts on game state, prefs, shown objects, the Host.Look screen dump and the lines the
 * services print to the captured console. An assertion placed between two waits pins when
 * something happens, not only that it does.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, in its order.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void LaunchShowsTheMenuAfterTheSplash ()
	{
		// Prefs set after Launch are read by the menu. GameManager is absent at 1.9 s and present
		// by 2.2 s.
		Host.Launch (null);
		Set ("MaxScore", 42);
		Set ("TotalDiamonds", 7);
		Set ("MusicOff", 1);
		Wait (1.9f);
		Assert.Null (Host.Find ("GameManager"));
		Wait (0.3f);
		string screen = Host.Look ();
		Assert.Contains ("MaxScore: \"TOP\\n42\"", screen);
		Assert.Contains ("Diamonds: \"7\"", screen);
		Assert.Contains ("Music: sprite Music Off", screen);
		Assert.Contains ("Day 1", screen);
		Assert.Equal (GameState.Menu, Game.State);
	}

	[Fact]
	public void PlayingARoundScoresRightPicks ()
	{
		Menu ();
		// Play enters LoadingQueue, and by 1.5 s the round runs with its first three characters
		// being no monster, monster, no monster.
		Click ("Play");
		Assert.Equal (GameState.LoadingQueue, Game.State);
		Wait (0.5f);
		Assert.InRange (Queue.Characters.Count, 1, 4);
		Wait (1);
		Assert.Equal (new[] { false, true, false }, Queue.Characters.Take (3).Select (c => c.IsMonster));
		Assert.True (Timer.instance.isOn);
		float time = Timer.instance.currentTime;
		Score (10);
		Assert.Equal (10, Game.Score);
		Assert.True (Timer.instance.currentTime > time);
		Assert.True (Ui.PowerSlider.value > 0);
		Assert.True (Ui.winDiamond.isPlaying);
		Assert.Equal (5, Queue.Characters.Count);
		Wait (2);
		Assert.True (Timer.instance.difficulty > 0.01f);
	}

	[Fact]
	public void TutorialHintsFollowTheFirstThreePicks ()
	{
		Menu ();
		// Hints follow the front character: right, then left, then right. FirstTutorial is stored
		// after the second pick, and all overlays go after the third.
		StartRound ();
		Assert.True (Shown ("TutorialRight") && Shown ("OpacityLeft") && !Shown ("TutorialLeft"));
		Pick ();
		Assert.True (Shown ("TutorialLeft") && Shown ("OpacityRight") && !Shown ("TutorialRight"));
		Pick ();
		Assert.True (Shown ("TutorialRight") && Shown ("OpacityLeft"));
		Assert.Equal (1, Get ("FirstTutorial"));
		Pick ();
		Assert.False (Shown ("TutorialRight") || Shown ("TutorialLeft") || Shown ("OpacityLeft") || Shown ("OpacityRight"));
	}

	[Fact]
	public void AWrongPickStartsTheCountdownAndAVideoContinues ()
	{
		Menu ();
		StartRound ();
		// A wrong pick enters BeforeCountDown at once and Countdown within 0.6 s, and the
		// countdown text falls by one each second.
		Pick (false);
		Assert.Equal (GameState.BeforeCountDown, Game.State);
		Lose ();
		Assert.True (Shown ("CountdownMenu"));
		string first = Ui.CountdownTimer.text;
		Wait (1);
		Assert.Equal (int.Parse (first) - 1, int.Parse (Ui.CountdownTimer.text));
		// Continue leads to a three-second unpause count, after which play resumes with 8 to 10 s
		// on the timer.
		Click ("Continue");
		Host.Wait (0.1f);
		Assert.Equal (GameState.Unpause, Game.State);
		Assert.Equal ("3", Ui.CountdownTimerUnpause.text);
		Wait (3.1f);
		Assert.Equal (GameState.InGame, Game.State);
		Assert.InRange (Timer.instance.currentTime, 8, 10);
	}

	[Fact]
	public void GameOverCountsDiamondsAndSavesTheBest ()
	{
		// TimePlayed starts at 119, so this round takes it past two minutes: the game over shows
		// an interstitial and resets it to 0.
		Menu (() => PlayerPrefs.SetFloat ("TimePlayed", 119));
		StartRound ();
		Die (25);
		Assert.True (Shown ("GameOverMenu") && Shown ("NewRecord") && Shown ("ThemeUnlocked"));
		Assert.Equal (25, Get ("MaxScore"));
		Assert.Equal (25, Get ("LastScore1"));
		Assert.Equal (1, Get ("BackgroundToUnlock1"));
		Assert.Contains ("[AdMob] interstitial", Log);
		Assert.Equal (0, PlayerPrefs.GetFloat ("TimePlayed"));
		// Twenty-five points pay 2 diamonds, counted up: none at 1.5 s, the first one when
		// stepping frame by frame, and the second a second later.
		Wait (1.5f);
		Assert.Equal (0, Get ("TotalDiamonds"));
		while (Get ("TotalDiamonds") == 0)
			Wait (Engine.Step);
		Assert.Equal (1, Get ("TotalDiamonds"));
		Wait (1);
		Assert.Equal (2, Get ("TotalDiamonds"));
		Click ("Home");
		Assert.Contains ("MaxScore: \"TOP\\n25\"", Host.Look ());
		Click ("Leaderboard");
		Assert.Contains ("your best 25", Log);
	}

	[Fact]
	public void BonusVideoAddsHalfTheMatchDiamonds ()
	{
		// Thirty points pay 3 by 3 s, and the bonus video takes the total to 5 and hides its
		// button.
		Menu ();
		StartRound ();
		Die (30);
		Wait (3);
		Assert.Equal (3, Get ("TotalDiamonds"));
		Click ("BonusDiamonds");
		Wait (6);
		Assert.Equal (5, Get ("TotalDiamonds"));
		Assert.False (Ui.bonusDiamondsButton.gameObject.activeSelf);
	}

	[Fact]
	public void PauseStopsTimeAndBackQuitsToTheMenu ()
	{
		// Pause sets time scale 0 and stops the music, so the timer holds through a second; Resume
		// sets time scale 3. Back then pauses, and Back again empties the queue and shows the
		// menu.
		Menu ();
		StartRound ();
		Click ("Pause");
		Assert.Equal (GameState.Paused, Game.State);
		Assert.Equal (0, Time.timeScale);
		Assert.False (Host.Find ("InGame").GetComponent<AudioSource> ().isPlaying);
		float time = Timer.instance.currentTime;
		Wait (1);
		Assert.Equal (time, Timer.instance.currentTime);
		Click ("Resume");
		Assert.Equal (GameState.InGame, Game.State);
		Assert.Equal (3, Time.timeScale);
		Assert.True (Host.Find ("InGame").GetComponent<AudioSource> ().isPlaying);
		Host.Back ();
		Assert.Equal (GameState.Paused, Game.State);
		Host.Back ();
		Assert.Equal (GameState.Menu, Game.State);
		Assert.Empty (Queue.Characters);
		Assert.True (Shown ("MainMenu"));
	}

	[Fact]
	public void BackLeavesEachOtherState ()
	{
		// Back from loading pauses; from pause, store or credits it returns to the menu; from the
		// countdown it goes to GameOver, from GameOver to Menu, and from Menu it quits.
		Menu ();
		Click ("Play");
		Host.Back ();
		Assert.Equal (GameState.Paused, Game.State);
		Host.Back ();
		Click ("Store");
		Host.Back ();
		Assert.Equal (GameState.Menu, Game.State);
		Click ("Credits");
		Host.Back ();
		Wait (1.1f);
		Assert.True (Shown ("MainMenu"));
		StartRound ();
		Lose ();
		Host.Back ();
		Assert.Equal (GameState.GameOver, Game.State);
		Host.Back ();
		Assert.Equal (GameState.Menu, Game.State);
		Host.Back ();
		Assert.True (Engine.Quitting);
	}

	[Fact]
	public void StoreSellsCharactersAndPlaysTheSelection ()
	{
		Menu (() => {
			Set ("TotalDiamonds", 60);
			Set ("BackgroundToUnlock1", 1);
		});
		Click ("Store");
		Click ("CharacterRight");
		// Character 1 costs 50, so 60 leaves 10.
		Assert.Equal ("50", Ui.CharacterPrice.text);
		Assert.Contains ("StoreCharacter: sprite Character 1 GrayScale", Host.Look ());
		Click ("Buy");
		Assert.Equal (10, Get ("TotalDiamonds"));
		Assert.Equal (1, Get ("Character1"));
		Assert.False (Shown ("Buy"));
		Click ("BackgroundRight");
		// BackgroundToUnlock1 makes background 1 play Unlock and be stored as unlocked. Background
		// 2 still needs a score of 50, so StorePlay is disabled there.
		Assert.Equal ("SHIP", Ui.BackgroundName.text);
		Assert.Equal ("Unlock", Ui.UnlockBackgroundAnimation.trigger);
		Assert.Equal (1, Get ("BackgroundUnlocked1"));
		Click ("BackgroundRight");
		Assert.Equal ("SCORE 50", Ui.BackgroundUnlockText.text);
		Assert.Contains ("StorePlay: GrayScale, button (disabled)", Host.Look ());
		Click ("BackgroundLeft");
		Assert.Equal ("ENEMY: SHIP MONSTER", Ui.BackgroundUnlockText.text);
		Assert.True (Shown ("ShipGrade") && !Shown ("CastleTower"));
		StartRound ("StorePlay");
		Assert.Equal (1, Get ("SelectedCharacter"));
		Assert.Equal ("Background 1", Queue.Renderer.sprite.name);
		Assert.Contains (Queue.Characters, c => c.name == "Character 1(Clone)");
		Assert.Contains (Queue.Characters, c => c.name == "Monster 1(Clone)");
	}

	[Fact]
	public void UpgradeStoreSellsPowerLevels ()
	{
		// Upgrade pages run: pack at $0.99, pack at $2.99, double diamonds, ice, then sheep, which
		// is last. Ice level 1 costs 100, leaving 250, and level 2 costs 200.
		Menu (() => Set ("TotalDiamonds", 350));
		Click ("Upgrade");
		Assert.Equal ("$ 0.99", Ui.UpgradeDiamondPackPrice.text);
		Click ("UpgradeRight");
		Assert.Equal ("$ 2.99", Ui.UpgradeDiamondPackPrice.text);
		Click ("UpgradeRight");
		Assert.True (Shown ("DoubleDiamondsInfo"));
		Click ("UpgradeRight");
		Assert.Equal ("LVL: 1", Host.Find ("IceLevel").GetComponent<TextMesh> ().text);
		Assert.Equal ("100", Ui.UpgradePrice.text);
		Click ("BuyUpgrade");
		Assert.Equal (1, Get ("IcePowerLevel"));
		Assert.Equal (250, Get ("TotalDiamonds"));
		Assert.Equal ("200", Ui.UpgradePrice.text);
		Assert.Equal ("Slow down\nthe timer\nfor 3 seconds.", Host.Find ("IceText").GetComponent<TextMesh> ().text);
		Click ("BuyUpgrade");
		Assert.Equal (2, Get ("IcePowerLevel"));
		Click ("UpgradeRight");
		Assert.Equal ("LVL: 1", Host.Find ("SheepLevel").GetComponent<TextMesh> ().text);
		Assert.False (Shown ("UpgradeRight"));
	}

	[Fact]
	public void RealMoneyPurchasesAreCreditedOnlyWhenPaid ()
	{
		Menu ();
		Click ("Upgrade");
		// Without PayNextPurchase the purchase logs not paid and credits nothing. Paid, it credits
		// 1500, and two pages on it sets DoubleDiamondsPower.
		Click ("BuyUpgradeMoney");
		Wait (0.1f);
		Assert.Equal (0, Get ("TotalDiamonds"));
		Assert.Contains ("[Billing] purchase of diamond_pack_1500: not paid", Log);
		Billing.PayNextPurchase ();
		Click ("BuyUpgradeMoney");
		Wait (0.1f);
		Assert.Equal (1500, Get ("TotalDiamonds"));
		Assert.Contains ("EVENT_ID_BOUGHT_DIAMOND_PACK_1500: 1", Log);
		Click ("UpgradeRight");
		Click ("UpgradeRight");
		Billing.PayNextPurchase ();
		Click ("BuyUpgradeMoney");
		Wait (0.1f);
		Assert.Equal (1, Get ("DoubleDiamondsPower"));
		Assert.False (Shown ("BuyUpgradeMoney"));
	}

	[Fact]
	public void AFullPowerBarStartsTheIcePower ()
	{
		// Right picks fill the bar until the state leaves InGame for ActivatingPower. After 1.7 s
		// play resumes, and a second then lowers the timer by only 1.5 to 1.8. The next pick
		// empties the bar, and 3 s later the ice ends.
		Menu (() => Set ("IcePowerLevel", 1));
		StartRound ();
		Assert.True (Shown ("PowerSlider"));
		while (Game.State == GameState.InGame)
			Pick ();
		Assert.Equal (GameState.ActivatingPower, Game.State);
		Assert.True (PowerManager.Instance.IceEnabled && Shown ("IceEnablePanel") && Shown ("IceScreenEffect"));
		Assert.Equal ("Ice Bar", Ui.TimerFill.sprite.name);
		Wait (1.7f);
		Assert.Equal (GameState.InGame, Game.State);
		Assert.False (Shown ("IceEnablePanel"));
		float time = Timer.instance.currentTime;
		Wait (1);
		Assert.InRange (time - Timer.instance.currentTime, 1.5f, 1.8f);
		Pick ();
		Assert.Equal (0, Ui.PowerSlider.value);
		Wait (3);
		Assert.False (PowerManager.Instance.IceEnabled || Shown ("IceScreenEffect"));
		Assert.Equal ("Timer Bar", Ui.TimerFill.sprite.name);
	}

	[Fact]
	public void DailyRewardPaysTheFirstDay ()
	{
		// Claiming Day 1 pays 25 between 0.9 and 1.1 s later and stores CurrentRewardDay 0.
		Menu ();
		Assert.Equal (1, Host.Find ("DailyRewards").GetComponent<CanvasGroup> ().alpha);
		Assert.True (Shown ("Day 1"));
		Click ("Claim");
		Assert.DoesNotContain ("Day 1", Host.Look ());
		Wait (0.9f);
		Assert.Equal (0, Get ("TotalDiamonds"));
		Wait (0.2f);
		Assert.Equal (25, Get ("TotalDiamonds"));
		Assert.Equal (0, Get ("CurrentRewardDay"));
	}

	[Fact]
	public void MusicChoiceIsKeptAcrossLaunches ()
	{
		// Both launches share one prefs file, deleted in Dispose, so the second launch reads the
		// music choice made in the first.
		prefsFile = System.IO.Path.GetTempFileName ();
		Menu (null, prefsFile);
		Click ("Music");
		Assert.Equal (0, AudioListener.volume);
		Assert.Equal ("Music Off", Ui.musicButton.sprite.name);
		Menu (null, prefsFile);
		Assert.Equal (0, AudioListener.volume);
		Click ("Music");
		Assert.Equal (1, AudioListener.volume);
		Assert.Equal ("Music On", Ui.musicButton.sprite.name);
	}

	[Fact]
	public void CreditsMoveTheCameraAndBack ()
	{
		Menu ();
		GameObject rig = Host.Find ("CameraRig");
		Click ("Credits");
		Assert.Equal (GameState.Credits, Game.State);
		Assert.True (Shown ("CreditsScreen") && !Shown ("MainMenu"));
		Wait (0.4f);
		Assert.Equal (-16 + 16.078f * 0.85f, rig.transform.position.y, 2);
		// The menu stays hidden 0.3 s after CreditsBack and shows by 0.4 s, with the rig back at y
		// 0.
		Click ("CreditsBack");
		Wait (0.3f);
		Assert.False (Shown ("MainMenu"));
		Wait (0.1f);
		Assert.True (Shown ("MainMenu"));
		Assert.Equal (0, rig.transform.position.y, 2);
	}

	[Fact]
	public void LeaderboardSignsInFirstWhenSignedOut ()
	{
		Menu ();
		// After SignOut, the first Leaderboard click only signs in again, and the second opens the
		// board.
		Assert.True (Social.localUser.authenticated);
		PlayGamesPlatform.Instance.SignOut ();
		Click ("Leaderboard");
		Wait (0.1f);
		Assert.True (Social.localUser.authenticated);
		Assert.DoesNotContain ("leaderboard", Log);
		Click ("Leaderboard");
		Assert.Contains ("[Play Games] leaderboard CgkIp-mG4tsGEAIQAg: your best 0", Log);
	}

	[Fact]
	public void BuyingACharacterReportsItsAchievement ()
	{
		// With characters 6 to 9 owned and one achievement reported before launch, buying
		// character 1 reports three more.
		Menu (() => {
			Set ("TotalDiamonds", 1000);
			for (int i = 1; i < 5; i++)
				Set ("Character" + (i + 5), 1);
			Social.ReportProgress ("CgkIp-mG4tsGEAIQBA", 100, ok => { });
		});
		Assert.Equal (1, Get ("BackgroundUnlocked1"));
		Click ("Store");
		Click ("CharacterRight");
		Click ("Buy");
		Wait (0.2f);
		Assert.Contains ("achievement CgkIp-mG4tsGEAIQBQ: 100", Log);
		Assert.Contains ("achievement CgkIp-mG4tsGEAIQDA: 100", Log);
		Assert.Contains ("achievement CgkIp-mG4tsGEAIQIg: 100", Log);
	}

	[Fact]
	public void EventsAndAnalyticsAreLogged ()
	{
		Menu ();
		Click ("Store");
		Assert.Contains ("[Play Games] event EVENT_ID_OPENED_STORE: 1", Log);
		Assert.Contains ("[GA] session start", Log);
		Assert.Contains ("[GA] timing Loading", Log);
		Assert.Contains ("[GA] screen Store", Log);
		StartRound ("StorePlay");
		Assert.Contains ("[GA] event Selected Character / Character 0 / Selected Character / 1", Log);
	}

	[Fact]
	public void RatePromptShowsUntilRated ()
	{
		Menu ();
		Click ("RateUs");
		Assert.True (Shown ("RatePanel"));
		Click ("Rate");
		Assert.Contains ("Open URL: http://play.google.com/store/apps/details?id=", Log);
		Assert.False (Shown ("RatePanel"));
		Click ("RateUs");
		Assert.False (Shown ("RatePanel"));
	}

	[Fact]
	public void CameraWidensOnANarrowScreen ()
	{
		// Screen size is set after Launch but before the scene reads it within the 2.5 s wait. A
		// 1000 by 2000 screen gives a size other than the 16 kept on a square one.
		Host.Launch (null);
		Screen.width = 1000;
		Screen.height = 2000;
		Wait (2.5f);
		Assert.Equal (18.08807f, Host.Find ("Main Camera").GetComponent<Camera> ().orthographicSize, 4);
	}

	[Fact]
	public void EffectsRunAndGo ()
	{
		// LittleDiamond clones exist at 0.4 s and are gone by 1.4 s. The character pushed by the
		// second pick is gone between 0.9 and 1.1 s later. A Smoke clone is present 1.8 s after
		// the bar fills and gone by 2.2 s.
		Menu (() => Set ("SheepPowerLevel", 1));
		Click ("Claim");
		Wait (0.4f);
		Assert.Contains (Engine.Objects, o => o.name == "LittleDiamond(Clone)");
		Wait (1);
		Assert.DoesNotContain (Engine.Objects, o => o.name == "LittleDiamond(Clone)");
		StartRound ();
		Assert.Equal ("UI", Ui.ScoreMesh.GetComponent<MeshRenderer> ().sortingLayerName);
		Vector3 start = Front.transform.position;
		Pick ();
		Wait (0.2f);
		Assert.NotEqual (start, Front.transform.position);
		CharacterController pushed = Front;
		Pick ();
		Wait (0.9f);
		Assert.True (pushed != null);
		Wait (0.2f);
		Assert.True (pushed == null);
		while (Game.State == GameState.InGame)
			Pick ();
		Wait (1.8f);
		Assert.NotNull (Host.Find ("Smoke(Clone)"));
		Wait (0.4f);
		Assert.Null (Host.Find ("Smoke(Clone)"));
	}

	[Fact]
	public void PublicCallsWorkOnTheRunningGame ()
	{
		// From outside the round: a best of 30 leaves 50 to the next theme, and DecreaseTimer(100)
		// leaves 0. Also, 50 percent of 10 match diamonds credits 5, and StopCountdown moves to
		// WatchingVideo.
		Menu (() => Set ("MaxScore", 30));
		Assert.Equal (50, StoreController.instance.ScoreToNextTheme ());
		StoreController.instance.UnlockThemeAchievements (60);
		Wait (0.1f);
		Assert.Contains ("achievement CgkIp-mG4tsGEAIQBg: 100", Log);
		Analytics.instance.LogException ("boom", true);
		Assert.Contains ("[GA] exception boom (fatal)", Log);
		StartRound ();
		Timer.instance.DecreaseTimer (100);
		Assert.Equal (0, Timer.instance.currentTime);
		Game.MatchDiamonds = 10;
		Game.AddPercentageOverPrize (50);
		Assert.Equal (5, Get ("TotalDiamonds"));
		Game.StopCountdown ();
		Assert.Equal (GameState.WatchingVideo, Game.State);
	}
}
