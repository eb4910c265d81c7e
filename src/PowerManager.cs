/*
 * Fills a power bar from repeated IncreasePower calls and, once the slider reaches 100 during
 * play, fires the ice or sheep power. Starting a power zeroes the bar, switches State to
 * ActivatingPower and stops the round timer; a panel coroutine returns to InGame after five
 * seconds, while a second coroutine ends the power after the duration for its saved level. Update
 * clears the three power flags and the ice effect whenever State is none of InGame, Paused and
 * ActivatingPower.
 */
using UnityEngine;
using System;
using System.Collections;

public class PowerManager : MonoBehaviour
{
	public static PowerManager Instance;

	public bool IceEnabled = false;
	public bool SheepEnabled = false;

	[Header ("Power bar configurations")]
	public float FillRate;
	public float FillFactor;
	public float MinFillRate;

	[Header ("Power durations")]
	public float[] IceDuration;
	public float[] SheepDuration;

	[Header("Ice power configurations")]
	public float[] FreezeFactor;

	[Header("Power control configurations")]
	public float minAccel;

	[HideInInspector]
	DateTime LastTouch;
	[HideInInspector]
	public bool powerOn = false;

	float barValue = 0;

	// Use this for initialization
	void Start ()
	{
		Instance = this;
	}

	void Update ()
	{

		if (GameManager.Instance.State == GameState.InGame) {
			if (UIController.Instance.PowerSlider.value >= 100) {
				// Range(0, 100) yields 0 to 99, so ice is chosen 80 percent of the time when its
				// level is above 0; a start that returns early leaves the bar full and this
				// repeats each frame.
				int value = UnityEngine.Random.Range (0, 100);

				if (value < 80 && PlayerPrefs.GetInt ("IcePowerLevel") > 0) {
					StartIcePower ();
				} else {
					StartSheepPower ();
				}
			}
		}

		if (GameManager.Instance.State != GameState.InGame && GameManager.Instance.State != GameState.Paused && GameManager.Instance.State != GameState.ActivatingPower) {
			UIController.Instance.IceScreenEffect.SetActive (false);
			UIController.Instance.StopIcePower ();
			powerOn = false;
			SheepEnabled = false;
			IceEnabled = false;
		}
	}

	public void ClearPowerBar ()
	{
		UIController.Instance.PowerSlider.value = 0;
		barValue = 0;
	}

	public void StartIcePower ()
	{
		if (GameManager.Instance.State != GameState.InGame) {
			return;
		}

		if (PlayerPrefs.GetInt ("IcePowerLevel") <= 0) {
			return;
		}

		powerOn = true;
		// Together with the ActivatingPower state, this stops Update from firing another power.
		barValue = 0;
		UIController.Instance.PowerSlider.value = (int)barValue;
		UIController.Instance.StartIcePower ();
		GameManager.Instance.State = GameState.ActivatingPower;
		Timer.instance.StopTimer ();
		UIController.Instance.IceScreenEffect.SetActive (true);
		UIController.Instance.IceEnablePanel.SetActive (true);

		IceEnabled = true;
		
		AudioManager.instance.PlaySoundEffect (SoundEffects.Ice);
		
		StartCoroutine (HideIcePanel ());
		StartCoroutine (StopIcePower ());
	}

	public void StartSheepPower ()
	{
		if (GameManager.Instance.State != GameState.InGame) {
			return;
		}

		if (PlayerPrefs.GetInt ("SheepPowerLevel") <= 0) {
			return;
		}

		powerOn = true;
		barValue = 0;
		UIController.Instance.PowerSlider.value = (int)barValue;
		GameManager.Instance.State = GameState.ActivatingPower;
		Timer.instance.StopTimer ();

		UIController.Instance.SheepEnablePanel.SetActive (true);
		SheepEnabled = true;

		AudioManager.instance.PlaySoundEffect (SoundEffects.Sheep);

		StartCoroutine (HideSheepPanel ());
		StartCoroutine (StopSheepPower ());
	}

	IEnumerator HideSheepPanel ()
	{
		yield return new WaitForSeconds (4);
		foreach (Animator anim in UIController.Instance.SheepEnablePanel.GetComponentsInChildren<Animator>()) {
			anim.SetTrigger ("Disapear");
		}

		yield return new WaitForSeconds (1);
		UIController.Instance.SheepEnablePanel.SetActive (false);
		Timer.instance.ContinueTimer ();
		GameManager.Instance.State = GameState.InGame;
		// Characters turn into sheep only after the panel has gone and play has resumed.
		QueueController.Instance.TransformCharactersInSheeps ();
		StoreController.instance.TransformStoreCharIntoSheep ();
	}

	IEnumerator HideIcePanel ()
	{
		yield return new WaitForSeconds (4);
		foreach (Animator anim in UIController.Instance.IceEnablePanel.GetComponentsInChildren<Animator>()) {
			anim.SetTrigger ("Disapear");
		}

		yield return new WaitForSeconds (1);
		UIController.Instance.IceEnablePanel.SetActive (false);
		Timer.instance.ContinueTimer ();
		GameManager.Instance.State = GameState.InGame;
	}

	IEnumerator StopIcePower ()
	{
		// Indexed by level, so the array needs an element for every level; element 0 is never read
		// here, as level 0 returns early.
		yield return new WaitForSeconds (IceDuration[PlayerPrefs.GetInt ("IcePowerLevel")]);
		foreach (Animator anim in UIController.Instance.IceScreenEffect.GetComponentsInChildren<Animator>()) {
			anim.SetTrigger ("Disapear");
		}

		// Ice stops acting at once, while the screen effect gets two more seconds to fade.
		IceEnabled = false;

		yield return new WaitForSeconds (2);
		UIController.Instance.IceScreenEffect.SetActive (false);
		UIController.Instance.StopIcePower ();
		powerOn = false;
	}

	IEnumerator StopSheepPower ()
	{
		yield return new WaitForSeconds (SheepDuration[PlayerPrefs.GetInt ("SheepPowerLevel")]);

		SheepEnabled = false;

		StoreController.instance.TransformBackStoreChar ();

		powerOn = false;
	}

	public void IncreasePower ()
	{
		// Touches during an active power add nothing.
		if (powerOn) {
			return;
		}

		float timePassed = (float)(DateTime.Now - LastTouch).TotalSeconds;

		// Fill shrinks with the gap since the last touch and never drops below MinFillRate; e.g.
		// FillRate 4, FillFactor 0.5: a 1 s gap adds 2, a 3 s gap adds MinFillRate. The first call
		// measures from the default DateTime, so it adds MinFillRate.
		float fr = Mathf.Max (FillRate - FillRate * timePassed * FillFactor, MinFillRate);
		Debug.Log (fr);
		barValue += fr;
		UIController.Instance.PowerSlider.value = (int)barValue;
		LastTouch = DateTime.Now;

		Debug.Log (UIController.Instance.PowerSlider.value);
	}
}
