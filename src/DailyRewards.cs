/*
 * Runs a five-day login streak panel. After Start hides the five day frames, CheckReward compares
 * the saved day of year, year and reward day with the clock to pick the day to offer. RewardStreak
 * only highlights that frame, fades the panel in and keeps the choice in today and date.
 * GiveReward pays out, hides the panel and only then saves them to PlayerPrefs, so an unclaimed
 * reward is worked out again on the next start.
 */
using UnityEngine;
using System;
using System.Collections;

public class DailyRewards : MonoBehaviour
{
	/// <summary>
	/// Set only by the first Start to run; any later copy keeps it and reads the canvas and frames
	/// from that first object.
	/// </summary>
	public static DailyRewards instance;

	public Transform[] diamondPositions;

	private CanvasGroup canvas;
	private GameObject[] days;
	/// <summary>
	/// Amounts per reward day, index 0 to 4, used for event logging and the delayed diamond
	/// feedback.
	/// </summary>
	private int[] diamondRewards = new int[] {25, 50, 100, 150, 250};
	private int numRewards = 5;
	private int currentRewardDay;
	private int today;
	private DateTime date;

	void Start ()
	{
		if (!instance) {
			instance = this;
		}

		canvas = instance.gameObject.GetComponent<CanvasGroup> ();

		days = new GameObject[numRewards];

		var rewardsPanel = instance.gameObject.transform.FindChild ("Rewards");

		for (int i = 0; i < numRewards; i++) {
			// Frames are found by name, so index i holds the object named Day i+1.
			days [i] = rewardsPanel.FindChild ("Day " + (i + 1)).gameObject;
		}

		CleanFrames ();
		CheckReward ();

		Debug.Log ("Current Day - " + PlayerPrefs.GetInt ("CurrentDay", date.DayOfYear));
		Debug.Log ("Current Year - " + PlayerPrefs.GetInt ("CurrentYear", date.Year));
		Debug.Log ("Current Reward Day - " + PlayerPrefs.GetInt ("CurrentRewardDay", today));
	}

	void CheckReward ()
	{
		DateTime now = DateTime.Now;
		var currentDay = PlayerPrefs.GetInt ("CurrentDay", -1);
		var currentYear = PlayerPrefs.GetInt ("CurrentYear", -1);
		currentRewardDay = PlayerPrefs.GetInt ("CurrentRewardDay", -1);

		Debug.Log("CURRENT - " + currentRewardDay);

		// A missing key means nothing was ever claimed, so the streak opens at day 0.
		if ((currentDay == -1) || (currentYear == -1) || (currentRewardDay == -1)) {

			RewardStreak (now, 0);
		} 
		else {
			// After the last day (index 4) has been claimed, the next visit on a later day wraps
			// the streak back to day 0.
			if (currentRewardDay >= (numRewards - 1) && ((now.Year > currentYear) || ((now.DayOfYear > currentDay) && (now.Year == currentYear)))) {
				RewardStreak (now, 0);
			} 
			else {
				// A year before the stored one, or an earlier day in the stored year, is a clock
				// set backwards and shows nothing.
				if ((now.Year < currentYear) || ((now.DayOfYear < currentDay) && (now.Year == currentYear))) {
					Debug.Log("Invalid date. Time travel not allowed!");
				} 
				else if ((now.DayOfYear == currentDay) && (now.Year == currentYear)) {
					Debug.Log("SAME DAY");
					//DO NOTHING
				}
				else {
					if (now.Year == currentYear) {
						// Example: saved day 100 at reward day 2; a visit on day 101 offers day 3,
						// and one on day 103 restarts at day 0.
						if (now.DayOfYear == (currentDay + 1)) {
							RewardStreak (now, (currentRewardDay + 1));
						} 
						else {
							RewardStreak (now, 0);
						}
					} 
					else {
						#region Different year
						// Across new year, the streak goes on only from a claim on the final day of
						// the previous year to 1 January.
						var getPreviousDayOfYear = now.AddDays (-1).DayOfYear;

						// AddDays(-1) gives 365 or 366 on 1 January, so a claim on the last day of
						// a leap year also matches.
						if ((getPreviousDayOfYear == currentDay) && now.Year == (currentYear + 1) && now.DayOfYear == 1) {
							RewardStreak (now, (currentRewardDay + 1));
						} 
						else {
							RewardStreak (now, 0);
						}
						#endregion
					}
				}
			}
		}
	}

	void RewardStreak (DateTime now, int rewardDay)
	{
		// At most one frame is switched on per run, as CheckReward calls this at most once after
		// CleanFrames hid all five.
		HighlightDay (rewardDay);
		ShowDailyRewards (true);
        
        today = rewardDay;
		date = now;
	}

	public void GiveReward ()
	{
		// On the final day a random locked background is given, checking indices from 1 so
		// background 0 is never chosen; diamonds are paid only when none is locked.
		if(today >= (numRewards-1)){
			var backs = new System.Collections.Generic.List<int>();
			for(int i=1;i<StoreController.instance.backgrounds.Length;i++){
				if(PlayerPrefs.GetInt("BackgroundUnlocked"+i) <= 0){
					backs.Add(i);
				}
			}

			if(backs.Count > 0){
				Debug.Log("GIVE BACKGROUND");

				var ind = UnityEngine.Random.Range(0, backs.Count);
				var chosen = backs[ind];
				PlayerPrefs.SetInt("BackgroundToUnlock"+chosen, 1);
				SocialController.instance.UnlockBackgroundAchievement(chosen);
				UIController.Instance.EnterStore();
				StoreController.instance.SetBackground(chosen);
			}
			else{
				Debug.Log("GIVE DIAMONDS");

				for (int i = 0; i < 25; i++) {
					StartCoroutine (UIController.Instance.SpawnLittleDiamond (i, diamondPositions[numRewards-1]));
				}
				
				StartCoroutine (DiamondEffect ());
				EventController.instance.LogEvent("EarnedDiamond", diamondRewards[numRewards-1]);
			}
		}
		else{
			// Example: today 2 spawns 15 sprites at diamondPositions[2] and logs
			// diamondRewards[2], which is 100.
			var toReward = ((today + 1) * 5);

			Debug.Log("SPAWN DIAMONDS: " + toReward);

			for (int i = 0; i < toReward; i++) {
				StartCoroutine (UIController.Instance.SpawnLittleDiamond (i, diamondPositions[today]));
			}
			
			StartCoroutine (DiamondEffect ());
			EventController.instance.LogEvent("EarnedDiamond", diamondRewards[today]);
		}

		ShowDailyRewards (false);

		// Set before DiamondEffect's three-second wait ends, so its feedback reads the amount for
		// the day just claimed.
		currentRewardDay = today;
		PlayerPrefs.SetInt("CurrentDay", date.DayOfYear);
		PlayerPrefs.SetInt("CurrentYear", date.Year);
		PlayerPrefs.SetInt("CurrentRewardDay", today);

		Debug.Log(currentRewardDay);
	}

	#region UI 

	void CleanFrames ()
	{
		for (int i = 0; i < numRewards; i++) {
			days [i].SetActive (false);
		}
	}

	void HighlightDay (int numDay)
	{
		days [numDay].SetActive (true);
	}

	void ShowDailyRewards (bool show)
	{
		if (show) {
			canvas.blocksRaycasts = canvas.interactable = true;
			StartCoroutine("FadeIn");
		} 
		else {
			canvas.alpha = 0;
			canvas.blocksRaycasts = canvas.interactable = false;
		}
	}

	#endregion

	#region Coroutines

	IEnumerator FadeIn ()
	{

		float time = .5f;
		while (canvas.alpha < 1) {
			// Alpha climbs by deltaTime / 0.5 per frame, so the fade lasts about half a second of
			// scaled game time.
			canvas.alpha += Time.deltaTime / time;
			yield return null;
		}
	}

	IEnumerator DiamondEffect()
	{
		yield return new WaitForSeconds (3);
		StartCoroutine (GameManager.Instance.DiamondFeedBack (false, diamondRewards[currentRewardDay]));
	}

	#endregion
}
