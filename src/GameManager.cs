/*
 * Drives a round's state machine and its diamond payouts. Update reads State each frame: Countdown
 * and Unpause tick the countdown, taps end the slow diamond count, and Escape maps to a back
 * action per state. Setting QueueLoaded true enters InGame, StartCountdown runs only from
 * BeforeCountDown, and its countdown ends in GameOver or, after a continue, back in play. GameOver
 * turns Score into MatchDiamonds and starts the feedback coroutines that move them into the
 * TotalDiamonds PlayerPrefs key, with alreadyDouble guarding the double bonus.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class GameManager : MonoBehaviour
{
	public static GameManager Instance;

	[HideInInspector]
	public int TimeScale = 3;
	public int Score;
	/// <summary>
	/// Diamonds earned this round: Score / DiamondRate at GameOver, raised by MoreDiamonds.
	/// </summary>
	public int MatchDiamonds;
	public int MatchDiamondsFeedBack;
	public int DiamondRateDefault;
	public GameState State;
	public Animator cameraAnimator;
	public Animator cameraContainerAnimator;
	public GameObject CharacterTopo;
	public float CountDownTime;
	private float timer;

	public int MaxScore {
		get {
			return PlayerPrefs.GetInt ("MaxScore");
		}
	}

	bool _queueLoaded;

	public bool QueueLoaded {
		get {
			return _queueLoaded;
		}
		// Only true has side effects: it enters InGame and starts the round timer; false just
		// clears the flag.
		set {
			_queueLoaded = value;

			if (_queueLoaded) {
				State = GameState.InGame;
				Timer.instance.StartTimer ();
			}
		}
	}

	public int PayToContinuePrice;

	bool usedContinueVideo = false;

	public bool UsedContinueVideo {
		get {
			return usedContinueVideo;
		}
	}

	bool usedContinuePay = false;

	public bool UsedContinuePay {
		get {
			return usedContinuePay;
		}
	}

	void Start ()
	{
		Time.timeScale = TimeScale;

		// Instance is assigned here in Start, so it is null until this runs.
		Instance = this;

		QueueLoaded = false;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;


		// Zero or less is replaced so GameOver's Score / DiamondRate has a positive divisor, as
		// long as DiamondRateDefault is positive.
		if (PlayerPrefs.GetInt ("DiamondRate") <= 0) {
			PlayerPrefs.SetInt ("DiamondRate", DiamondRateDefault);
		}
	}

	void Update ()
	{
		switch (State) {
		case GameState.Countdown:
			Countdown ();
			break;
		case GameState.Unpause:
			Countdown ();
			break;
		}

		// While diamonds are counting, a touch that begins outside any UI element switches to
		// paying the rest at once; a mouse click below does the same without the UI check.
		if (Input.touchCount > 0 && countingMoney) {

			Touch myTouch = Input.GetTouch(0);
			int my_id = myTouch.fingerId;

			if (myTouch.phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject(my_id)) {
				countingMoney = false;
			} 
		}



		if (Input.GetMouseButtonDown (0)) {
			countingMoney = false;
		}

		//Update GameState.
		if (Input.GetKeyDown (KeyCode.Escape)) {

			switch (State) {
			case GameState.LoadingQueue:
				UIController.Instance.Pause ();
				break;
			case GameState.InGame:
				Pause ();
				break;
			case GameState.Paused:
				QueueController.Instance.CleanQueue ();
				UIController.Instance.ShowMainMenu ();
				PlayCameraAnimation (false);
				Time.timeScale = 3;
				break;
			case GameState.Menu:
				Application.Quit ();
				break;
			case GameState.Credits:
				UIController.Instance.ShowCredits (false);
				break;
			case GameState.GameOver:
				PlayCameraAnimation (false);
				UIController.Instance.ShowMainMenu ();
				break;
			case GameState.Store:
				PlayCameraAnimation (false);
				UIController.Instance.ShowMainMenu ();
				break;
			case GameState.Countdown:
				UIController.Instance.Skip ();
				break;
			}
		}
	}

	public void PlayCameraAnimation (bool advance)
	{
		if (advance) {
			cameraAnimator.SetBool ("menu", false);
		} else {
			cameraAnimator.SetBool ("menu", true);
			cameraAnimator.SetTrigger ("backmenu");
		}
	}

	#region In Game

	public void Resume ()
	{
		State = GameState.InGame;
		UIController.Instance.HidePauseScreen ();
		UIController.Instance.ShowGamePlay ();
		Timer.instance.ContinueTimer ();
		Time.timeScale = 3;
		
		AudioManager.instance.UnPauseInGameSound ();
	}

	/// <summary>
	/// Countdown calls this when an Unpause countdown reaches 0.
	/// </summary>
	public void ContinueAfterVideoOrPay ()
	{
		State = GameState.InGame;
		Timer.instance.StartTimerHalf();
		UIController.Instance.ShowCountdownUnpause (false);
	}

	public void ContinueAfterPay ()
	{
		// With Time.timeScale at 3, timer 4 reaches a floor of 0 after about three real seconds,
		// and Countdown then resumes play.
		timer = 4;
		State = GameState.Unpause;

		UIController.Instance.HideCountdown ();
		UIController.Instance.ShowCountdownUnpause (true);

		Timer.instance.StartTimerHalf ();

		// StartCountdown reads this to end the next run-out straight away unless a video continue
		// is still possible.
		usedContinuePay = true;
	}

	public void MoreDiamonds ()
	{		
		int teste;
		var add_double = 0;

		// Example: MatchDiamonds 13 without DoubleDiamondsPower adds ceil(6.5) = 7, making 20;
		// with it, teste and add_double are both 13, MatchDiamonds becomes 26 and the counter
		// shows 26 + 13 = 39.
		if (PlayerPrefs.GetInt ("DoubleDiamondsPower") > 0) {
			add_double = teste = MatchDiamonds;
			add_double = MatchDiamonds;
		}
		else {
			teste = (int)Mathf.Ceil (MatchDiamonds / 2f);
		}
		
		MatchDiamonds += teste;
		MatchDiamondsFeedBack += teste;

		// totalD is only used for the analytics value; TotalDiamonds itself is credited by the
		// feedback coroutine.
		var totalD = PlayerPrefs.GetInt ("TotalDiamonds");
		totalD += teste;
		
		UIController.Instance.UpdateMatchDiamonds (MatchDiamondsFeedBack + add_double);
		countingMoney = true;
		// The double payout still pending is paid with the bonus, as the text counts it.
		StartCoroutine (StartDiamondFeedback (false, alreadyDouble ? teste : teste + add_double));
		alreadyDouble = true;
		
		// Rounded down to a multiple of 5, e.g. 26 becomes 25.
		var rounded_dia = MatchDiamonds - (MatchDiamonds % 5);
		var rounded_dia_total = totalD - (totalD % 5);
		
		Analytics.instance.LogEvent ("Ads", "More Diamonds", rounded_dia.ToString (), 1);
		Analytics.instance.LogEvent ("Ads", "More Diamonds Total", rounded_dia_total.ToString (), 1);
	}

	void Paused ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Resume ();
		}
	}

	public void Pause ()
	{
		State = GameState.Paused;
		UIController.Instance.ShowPauseScreen ();
		UIController.Instance.HideGamePlay ();
		Timer.instance.StopTimer ();
		Time.timeScale = 0;
		AudioManager.instance.PauseInGameSound ();
	}

	void InGame ()
	{
		if (Input.GetKey (KeyCode.Escape)) {
			Pause ();
		}		
	}

	public void StartGame ()
	{
		QueueLoaded = false;
		State = GameState.LoadingQueue;
		Score = 0;
		
		QueueController.Instance.CleanQueue ();
		QueueController.Instance.UpdateTheme ();
		QueueController.Instance.LoadInitialCharacters ();
		
		Timer.instance.ClearTimer ();
		
		CharacterTopo.SetActive (true);
		AudioManager.instance.StartInGameSound ();
		AudioManager.instance.StopMenuSound ();

		PowerManager.Instance.ClearPowerBar ();
	}

	public void GameOver ()
	{
		// These UI resets run on every call; the rest only proceeds from the Countdown state.
		UIController.Instance.ShowTutorial(false);

		UIController.Instance.IceScreenEffect.SetActive (false);

		if (State != GameState.Countdown) {
			return;
		}

		Analytics.instance.LogScreen ("Game Over");

		AudioManager.instance.StopInGameSound ();

		State = GameState.GameOver;
		Timer.instance.StopTimer ();

		UIController.Instance.ShowGameOver ();

		UIController.Instance.ShowDoubleDiamondsIcon(PlayerPrefs.GetInt ("DoubleDiamondsPower") > 0);

		QueueController.Instance.CleanQueue ();
		
		// Integer division, e.g. Score 137 at rate 10 gives 13.
		MatchDiamonds = Score / PlayerPrefs.GetInt ("DiamondRate");
		MatchDiamondsFeedBack = MatchDiamonds;
		UIController.Instance.UpdateMatchDiamonds (MatchDiamonds);
		// Per-round reset: counting starts slow and the double bonus is pending again.
		countingMoney = true;
		alreadyDouble = false;
		EventController.instance.LogEvent("EarnedDiamond", MatchDiamonds);
		
		StartCoroutine (StartDiamondFeedback (false, MatchDiamonds));
		
		//Play sad song
		AudioManager.instance.PlaySoundEffect (SoundEffects.GameOver);
		
		// The MaxScore check below still sees the previous best, since SaveScores only shifts the
		// last-score keys.
		SaveScores (Score);

		StoreController.instance.UnlockBackgrounds(Score);
		
		var rounded_score = Score - (Score % 5);
		Debug.Log("Rounded Score: "+rounded_score);

		Analytics.instance.LogEvent ("Score", "New Score", rounded_score.ToString(), 1);
		
		if (Score > MaxScore) {
			PlayerPrefs.SetInt ("MaxScore", Score);
			SocialController.instance.PostScore (Score);
			UIController.Instance.UpdateHighscore();
			UIController.Instance.ShowNewRecord (true);
			
			Analytics.instance.LogEvent ("Highscore", "New Highscore", rounded_score.ToString(), 1);
		}
		
		usedContinueVideo = false;
		usedContinuePay = false;
		
		//Shows an Ad
		if (PlayerPrefs.GetFloat ("TimePlayed") >= 120) {
			// Shown once TimePlayed reaches 120, which is then reset so the next interstitial
			// waits again.
			AdsController.instance.ShowAdMobInterstitial ();
			
			Analytics.instance.LogEvent ("Ads", "AdMob", "Showed AdMob", 1);
			PlayerPrefs.SetFloat ("TimePlayed", 0);
		}
	}

	#endregion

	/// <summary>
	/// Waits 1.5 s, spawns the feedback sprites, waits 3 s more, then starts the count.
	/// </summary>
	IEnumerator StartDiamondFeedback (bool discontar, int matchDiamondsFeedback)
	{
		yield return new WaitForSeconds (1.5f);
		UIController.Instance.SpawnFeedbackDiamonds (matchDiamondsFeedback);
		yield return new WaitForSeconds (3);

		StartCoroutine (DiamondFeedBack (discontar, matchDiamondsFeedback));
	}

	bool countingMoney = false;
	bool alreadyDouble = false;

	/// <summary>
	/// Runs every 0.2 s, rescheduling itself. While countingMoney is false it credits all remaining
	/// diamonds at once; while true it credits one per step; at zero it starts a second pass of
	/// MatchDiamondsFeedBack if the double bonus is pending. discontar chooses whether the shown
	/// counter follows the count.
	/// </summary>
	public IEnumerator DiamondFeedBack (bool discontar, int matchDiamondsFeedback)
	{
		yield return new WaitForSeconds (.2f);

		if (!countingMoney) { //Count all
			int n = PlayerPrefs.GetInt ("TotalDiamonds");
			n += matchDiamondsFeedback;
			// The double bonus is added only where the count would still have paid it.
			if (PlayerPrefs.GetInt ("DoubleDiamondsPower") > 0 && !alreadyDouble) {
				n += MatchDiamondsFeedBack;
				alreadyDouble = true;
			}

			matchDiamondsFeedback = 0;

			if (discontar) {
				UIController.Instance.UpdateMatchDiamonds (matchDiamondsFeedback);
			}

			PlayerPrefs.SetInt ("TotalDiamonds", n);
			AudioManager.instance.PlaySoundEffect (SoundEffects.BonusDiamonds);
			if (discontar) {
				UIController.Instance.HideMatchBonusDiamonds ();
			}
		} else if (matchDiamondsFeedback > 0) { //Count by player click
			int n = PlayerPrefs.GetInt ("TotalDiamonds");
			n++;

			matchDiamondsFeedback--;
			if (discontar) {
				UIController.Instance.UpdateMatchDiamonds (matchDiamondsFeedback);
			}

			PlayerPrefs.SetInt ("TotalDiamonds", n);
			AudioManager.instance.PlaySoundEffect (SoundEffects.BonusDiamonds);

			// Goes on while diamonds are left, or once more to start a pending double payout.
			if (matchDiamondsFeedback > 0 || (PlayerPrefs.GetInt ("DoubleDiamondsPower") > 0 && !alreadyDouble)) {
				StartCoroutine (DiamondFeedBack (discontar, matchDiamondsFeedback));
			} 
			else {
				UIController.Instance.HideMatchBonusDiamonds ();
			}
		} else if (PlayerPrefs.GetInt ("DoubleDiamondsPower") > 0 && !alreadyDouble) {
			// The counter shows the doubled amount while the bonus is counted in a fresh pass with
			// the same delays.
			UIController.Instance.UpdateMatchDiamonds (MatchDiamondsFeedBack * 2);
			StartCoroutine (StartDiamondFeedback (false, MatchDiamondsFeedBack));
			
			alreadyDouble = true;
		}
	}

	public void AddPercentageOverPrize (float perc)
	{
		int n = PlayerPrefs.GetInt ("TotalDiamonds");
		// Truncates toward zero, e.g. MatchDiamonds 13 at 50 percent adds 6.
		n += (int)(MatchDiamonds * (perc / 100f));
		
		PlayerPrefs.SetInt ("TotalDiamonds", n);
	}

	public void ContinueAfterVideo ()
	{
		timer = 4;
		State = GameState.Unpause;

		UIController.Instance.HideCountdown ();
		UIController.Instance.ShowCountdownUnpause (true);

		Timer.instance.StartTimerHalf ();

		usedContinueVideo = true;
	}

	public void BeforeStartCountDown ()
	{
		State = GameState.BeforeCountDown;
	}

	public void StartCountdown ()
	{
		UIController.Instance.IceScreenEffect.SetActive (false);
		cameraContainerAnimator.enabled = true;
		cameraContainerAnimator.SetTrigger("shake");

		UIController.Instance.ShowTutorial (false);

		if (State != GameState.BeforeCountDown) {
			return;
		}

		Debug.Log ("Start countdown");
		// Set before the continue check so a GameOver call from there passes its Countdown guard.
		State = GameState.Countdown;

		//Hide InGame GUI
		UIController.Instance.HideGamePlay ();

		// After a paid continue, the round ends at once unless a video continue is unused and an
		// ad is ready.
		if (usedContinuePay) {
			if (usedContinueVideo || !AdsController.instance.IsReady ()) {
				GameOver ();
				return;
			}
		}
		
		//Stop Timer
		Timer.instance.StopTimer ();
		
		//Starts countdown
		UIController.Instance.ShowCountdown ();
		timer = CountDownTime;		
	}

	public void Countdown ()
	{
		// With Time.timeScale at 3, dividing by 3 makes timer drop about one unit per real second;
		// e.g. from 10 the game ends after about nine seconds, when the floor reaches 0.
		timer -= Time.deltaTime / 3f;

		int countdown = (int)Mathf.Floor (timer);
		UIController.Instance.UpdateTimer (countdown);

		// Both branches change State, so Update stops calling this after it fires once.
		if ((countdown <= 0) && State == GameState.Countdown) {
			GameOver ();
		} else if ((countdown <= 0) && State == GameState.Unpause) {
			ContinueAfterVideoOrPay ();
		}		
	}


	public void StopCountdown ()
	{
		State = GameState.WatchingVideo;
	}

	void SaveScores (int newScore)
	{		
		// Shifts the three last-score slots; the oldest value is dropped.
		PlayerPrefs.SetInt ("LastScore3", PlayerPrefs.GetInt ("LastScore2"));
		PlayerPrefs.SetInt ("LastScore2", PlayerPrefs.GetInt ("LastScore1"));
		PlayerPrefs.SetInt ("LastScore1", newScore);
	}

	public void EnterStore ()
	{
		State = GameState.Store;
		AudioManager.instance.StartMenuSound ();
	}

	public void MainMenu ()
	{
		State = GameState.Menu;
		AudioManager.instance.StartMenuSound ();
	}

	public void Credits ()
	{
		State = GameState.Credits;
	}
}
