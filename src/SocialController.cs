using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class SocialController : MonoBehaviour {

	public static SocialController instance;

	private string leaderboardIdAndroid = "CgkIp-mG4tsGEAIQAg";
	private string leaderboardIdiOS = "highscore";
	private string leaderboardId;

	//Android achievements
	private string androidBronzeCollectorAchievement = "CgkIp-mG4tsGEAIQIg"; //if collected 5 characters
	private string androidSilverCollectorAchievement = "CgkIp-mG4tsGEAIQIw"; //collected 10 characters
	private string androidGoldCollectorAchievement = "CgkIp-mG4tsGEAIQJA"; //if collected 15 characters

	//IOS achievements
	private string IOSBronzeCollectorAchievement = "bronze.collector"; //if collected 5 characters
	private string IOSSilverCollectorAchievement = "silver.collector"; //if collected 10 characters
	private string IOSGoldCollectorAchievement = "bronze.collector"; //if collected 15 characters

	/// <summary>
	/// Array index is the character number, so entries must stay in order; an empty entry marks a
	/// number with no achievement.
	/// </summary>
	private string[] androidCharAchievements = new string[]{"", //character nr 0 
		"CgkIp-mG4tsGEAIQBQ", //character nr1
		"CgkIp-mG4tsGEAIQBw", //character nr2
		"CgkIp-mG4tsGEAIQCQ", //character nr3
		"CgkIp-mG4tsGEAIQCw", //character nr4
		"CgkIp-mG4tsGEAIQGg", //character nr5
		"CgkIp-mG4tsGEAIQGA", //character nr6
		"", //character nr7
		"", //character nr8
		"", //character nr9
		"", //character nr10
		"CgkIp-mG4tsGEAIQHQ", //character nr11
		"CgkIp-mG4tsGEAIQHg", //character nr12
		"CgkIp-mG4tsGEAIQHw", //character nr13
		"CgkIp-mG4tsGEAIQIA", //character nr14
		"CgkIp-mG4tsGEAIQIQ", //character nr15
		"", //character nr16
		"", //character nr17
		""  //character nr18
	};

	/// <summary>
	/// Index is the background number, and index n pairs with character n and theme n in the unlock
	/// methods.
	/// </summary>
	private string[] androidBackgroundAchievements = new string[]{"", //background nr 0
		"CgkIp-mG4tsGEAIQBA", //background nr1
		"CgkIp-mG4tsGEAIQBg", //background nr2
		"CgkIp-mG4tsGEAIQCA", //background nr3
		"CgkIp-mG4tsGEAIQCg", //background nr4
		"CgkIp-mG4tsGEAIQGw", //background nr5
		"CgkIp-mG4tsGEAIQGQ", //background nr6
	};

	/// <summary>
	/// Index is the theme number; a theme is reported from the matching character or background
	/// number, never directly from the game.
	/// </summary>
	private string[] androidThemeAchievements = new string[]{"", //theme nr 0
		"CgkIp-mG4tsGEAIQDA", //theme nr1
		"CgkIp-mG4tsGEAIQDQ", //theme nr2
		"CgkIp-mG4tsGEAIQDg", //theme nr3
		"CgkIp-mG4tsGEAIQDw", //theme nr4
		"CgkIp-mG4tsGEAIQHA", //theme nr5
		"CgkIp-mG4tsGEAIQFw", //theme nr6
	};

	//iOS achievement IDs for characters
	private string[] IOSCharAchievsList = new string[] {"",                  //id0, character 0, not used
	    "welcome.ricky",                //id1, character 1
	    "she.just.wanna.dance",         //id2, character 2
	    "put.on.your.jacket",           //id3, character 3
	    "to.infinity",                  //id4, character 4
	    "le.ninja",                       //id5, character 5
	    "banana",                           //id6, character 6
		"",				//character 7 not for unlock
		"",				//character 8 not for unlock
		"",				//character 9 not for unlock
		"",				//character 10 not for unlock
	    "agent.57",                         //id11, character 11
	    "thats.my.ninja.way",               //id12, character 12
	    "say.my.name",                      //id13, character 13
	    "my.vengeance.ends.now",            //id14, character 14
	    "you.know.nothing",                 //id15, character 15
		"",				//character 16 not for unlock
		"",				//character 17 not for unlock
		""				//character 18 not for unlock
	};

	//iOS achievement IDs for backgrounds
	private string[] IOSBackgroundAchievements = new string[] {"", //background 0, not used
		"zombie.apocalypse", //background 1
		"nerds.revenge", //background 2
		"beyond.the.wall", //background 3
		"over.the.moon", //background 4
		"training.time", //background 5
		"a.new.home", //background 6
	};

	//iOS achievement IDs for themes
	private string[] IOSThemeAchievements = new string[] {"", //theme 0, not used
		"zombie.master", //theme 1
		"party.time", //theme 2
		"below.zero", //theme 3
		"final.frontier", //theme 4
		"in.the.shadows", //theme 5
		"planet.of.the.apes", //theme 6
	};


	private List<IAchievement> loadedAchievements;

	/// <summary>
	/// The list starts empty so the Exists checks in the unlock methods simply find nothing before
	/// the first load finishes.
	/// </summary>
	void Awake(){
		loadedAchievements = new List<IAchievement>();
	}

	// Use this for initialization
	void Start () {
		// Only the first instance becomes the shared one; a later copy from a scene loaded again
		// leaves before it signs in again.
		if (!instance) {
			instance = this;
		}
		else {
			Destroy (gameObject);
			return;
		}
		leaderboardId = leaderboardIdAndroid;
		StartGooglePlayGames ();
		// Kept across scene loads so sign-in state and the loaded achievement list survive scene
		// changes.
		DontDestroyOnLoad (gameObject);
	}
		
	//handle authentication
	private bool _authenticating = false;

	public void ShowLeaderboard () {
		ShowLeaderboardGooglePlayGames ();
	}

	public void PostScore (int score) {
		PostScoreGooglePlayGames ( score );
	}

	public void LoadHighscore () {
		ILeaderboard lb = Social.CreateLeaderboard();
		lb.id = leaderboardId;

		// If the board score is at least the stored best, it replaces it; otherwise the stored
		// best is posted. Board 120 with 90 stored gives 120 stored; board 80 with 90 stored posts
		// 90.
		lb.LoadScores(result => {
			if(result){
				Debug.Log("HIGHSCORE LEADERBOARD: " + lb.localUserScore.formattedValue);
				if(lb.localUserScore.value >= PlayerPrefs.GetInt("MaxScore")){
					// The board value is a long; Convert.ToInt32 throws an OverflowException above
					// int.MaxValue.
					PlayerPrefs.SetInt("MaxScore", Convert.ToInt32(lb.localUserScore.value));
				}

				else{
					PostScore(PlayerPrefs.GetInt("MaxScore"));
				}

			}
			else{
				Debug.Log("No scores loaded");
			}
			// Runs on both success and failure so the shown highscore is refreshed either way.
			UIController.Instance.UpdateHighscore();
			return;
		});

	}

	//process authentication respone
	//if authentication succeeded, check achievements
	private void ProcessAuthentication (bool success) {
		// Cleared first so ShowLeaderboardGooglePlayGames is no longer blocked after a failed
		// sign-in either.
		_authenticating = false;
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
			StartCoroutine (LoadAchievementsAfterTime());
			LoadHighscore ();
			CheckAchievements();
		}
		else {
			Debug.Log ("Failed to authenticate");
		}
	}
		

	//to ensure achievements are loaded correctly, we add a delay of 1 second
	//after the authentication is processed
	IEnumerator LoadAchievementsAfterTime() {
		yield return new WaitForSeconds(1);
		Social.LoadAchievements(ProcessLoadedAchievements);
	}

	//process acheivements
	private void ProcessLoadedAchievements (IAchievement[] achievements) {
		// The previous list is replaced wholesale, so it always mirrors the latest load.
		loadedAchievements = new List<IAchievement> (achievements);
		if (achievements.Length == 0) {
			Debug.Log ("Error: no achievements found");
		}
		else {
			Debug.Log ("Got " + achievements.Length + " achievements");	
		}

		UnlockThemesAndChars ();
	}

	private void UnlockThemesAndChars ( ) {
		string [] charAchievements = new string[16];
		string [] backgroundAchievements = new string[7];
		charAchievements = androidCharAchievements;
		backgroundAchievements = androidBackgroundAchievements;

//		Get a list of the achievements that are marked as completed.
		loadedAchievements.FindAll (
			a => a.completed
		).ForEach (delegate(IAchievement achievement) {
			//Loop through characters to unlock
			for (int i = 0; i < charAchievements.Length; i++) {
				//Loop through visible characters until the index matches
				if (charAchievements [i] == achievement.id) {	
					PlayerPrefs.SetInt ("Character" + i.ToString (), 1);
				}
			}
			//Loop through backgrounds to unlock
			for (int i = 0; i < backgroundAchievements.Length; i++) {
				//Loop through visible backgrounds until the index matches
				if (backgroundAchievements [i] == achievement.id) {	
					if (PlayerPrefs.GetInt ("BackgroundUnlocked" + i.ToString ()) <= 0) {
						EventController.instance.LogEvent ("UnlockedBackground" + i.ToString (), 1);
					}
					PlayerPrefs.SetInt ("BackgroundUnlocked" + i.ToString (), 1);
				}
			}
		});
		// Runs after each load so collector tiers follow the unlocks just written to PlayerPrefs.
		VerifyCollectorsAchievements();
	}


	public void VerifyCollectorsAchievements() {
		int nrOfChars = 0;
		string collectorsBronzeAchievementID = androidBronzeCollectorAchievement;
		string collectorsSilverAchievementID = androidSilverCollectorAchievement;
		string collectorsGoldAchievementID = androidGoldCollectorAchievement;


		// Starts at 1, so character 0 never counts toward a tier.
		for (int i = 1; i < androidCharAchievements.Length;i++){
			if ( (PlayerPrefs.GetInt ("Character" + i.ToString ())) > 0) {
				nrOfChars++;
			}
		}
		//Check if 5 chars are unlocked
		if (nrOfChars >= 5) {
			
			// Progress 100 means fully completed.
			Social.ReportProgress (collectorsBronzeAchievementID,
				100, success => {
					if (success) {
						Debug.Log ("Bronze achievement reported successfully.");
					}
				});

		}
		//Check if 10 chars are unlocked
		if (nrOfChars >= 10) {
			
			Social.ReportProgress (collectorsSilverAchievementID,
				100, success => {
					if (success) {
						Debug.Log ("Silver achievement reported successfully.");
					}
				});

		}
		//Check if 15 chars are unlocked
		if (nrOfChars >= 15) {
			
			Social.ReportProgress (collectorsGoldAchievementID,
				100, success => {
					if (success) {
						Debug.Log ("Gold achievement reported successfully.");
					}
				});

		}
	}

	public void UnlockCharacterAchievement( int characterNumber ) {
		if (!Social.localUser.authenticated) {
			return;
		}
		string [] charAchievement = new string[16];
		string [] backgroundAchievs = new string[16];
		charAchievement = androidCharAchievements;
		backgroundAchievs = androidBackgroundAchievements;
		// A successful report reloads all achievements, which re-runs the unlock and collector
		// checks.
		Social.ReportProgress (charAchievement [characterNumber],
			100, success => {
				if (success) {
					Debug.Log ("Achievement reported successfully.");
					Social.LoadAchievements(ProcessLoadedAchievements);
				}
			});

		// Uses the list as last loaded, so a background completed moments ago may not count until
		// the reload finishes.
		if (loadedAchievements != null) {
			// The theme with the same number is reported only once both character n and background
			// n are completed; characters past the last background have no theme.
			if (characterNumber < backgroundAchievs.Length && loadedAchievements.Exists (p => p.id == backgroundAchievs [characterNumber] && p.completed == true)) {
				UnlockThemeAchievement (characterNumber);
			}
		}
	}

	public void UnlockBackgroundAchievement( int backgroundNumber ) {
		// Backgrounds past the achievement list have no achievement.
		if (!Social.localUser.authenticated || backgroundNumber >= androidBackgroundAchievements.Length) {
			return;
		}
		string [] charAchievs = new string[7];
		string [] backgroundAchievement = new string[7];
		charAchievs = androidCharAchievements;
		backgroundAchievement = androidBackgroundAchievements;
		Social.ReportProgress (backgroundAchievement [backgroundNumber],
			100, success => {
				if (success) {
					Debug.Log ("Achievement reported successfully.");
					Social.LoadAchievements(ProcessLoadedAchievements);
				}
			});

		if (loadedAchievements != null) {
			// Mirror of the character rule: background n with character n completed reports theme
			// n.
			if (loadedAchievements.Exists (p => p.id == charAchievs [backgroundNumber] && p.completed == true)) {
				UnlockThemeAchievement (backgroundNumber);
			}
		}
	}
		
	/// <summary>
	/// Re-reports every locally stored unlock, so progress made while signed out reaches the
	/// service after sign-in.
	/// </summary>
	public void CheckAchievements () {
		for (int i = 0; i < androidBackgroundAchievements.Length;i++){
			if ((PlayerPrefs.GetInt("BackgroundUnlocked" + i.ToString()))>0){
				UnlockBackgroundAchievement(i);
			}
		} 
		for (int i = 0; i < androidCharAchievements.Length;i++){
			if ((PlayerPrefs.GetInt("Character" + i.ToString()))>0){
				UnlockCharacterAchievement(i);
			}
		} 
	}
		

	public void UnlockThemeAchievement( int themeNumber ) {
		if (!Social.localUser.authenticated) {
			return;
		}
		string [] themeAchievements = new string[7];
		themeAchievements = androidThemeAchievements;
		Social.ReportProgress (themeAchievements [themeNumber],
			100, success => {
				if (success) {
					Debug.Log ("Achievment reported successfully.");
					Social.LoadAchievements(ProcessLoadedAchievements);
				}
			});

	}

	void  StartGooglePlayGames () {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.RequireGooglePlus()
			.Build();
		// Configuration must be set before Activate, which makes this plugin the Social platform
		// used by every Social call here.
		PlayGamesPlatform.InitializeInstance(config);

		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();

		//will fail if not connected to internet
		Social.localUser.Authenticate (ProcessAuthentication);

		// Set after Authenticate returns; ProcessAuthentication clears it when the result arrives.
		_authenticating = true;
	}

	public void PostScoreGooglePlayGames (int score) {
		Social.ReportScore (score, leaderboardId, success => {
			if(success){
				Debug.Log("Post score success");
			}
			else{
				Debug.Log("Post score fail");
			}
		});
	}

	public void ShowLeaderboardGooglePlayGames () {
		// Ignores taps while a sign-in is running to avoid starting a second one.
		if(_authenticating){
			return;
		}
		if (!Social.localUser.authenticated) {
			// Starts sign-in and returns, so the board is not shown by this call even if sign-in
			// succeeds.
			Social.localUser.Authenticate (ProcessAuthentication);
			return;
		}
		PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId);
		
	}
}
