/*
 * Plays background music from this object, and effects and loops from named child sources that are
 * found once at startup. Muting is stored in PlayerPrefs under "MusicOff" and applied as the
 * global AudioListener volume, so it silences every source together and persists between runs.
 * SwitchAudio flips the setting and UpdateMusic reapplies the stored value.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	public static AudioManager instance;
	/// <summary>
	/// Mirrors the stored setting. UpdateMusic sets it before SwitchAudio reads it to decide which
	/// way to toggle.
	/// </summary>
	private bool isAudioOn;

	#region SoundEffectsSources

	private AudioSource backgroundMusic;
	private AudioSource jump;
	private AudioSource fallWater;
	private AudioSource fallGarbage;
	private AudioSource fallSpace;
	private AudioSource gameOver;
	private AudioSource countdown;
	private AudioSource buttonPress;
	private AudioSource buyButton;
	private AudioSource bonusDiamonds;
	private AudioSource characterSwap;
	private AudioSource backgroundSwap;
	private AudioSource inGame;
	private AudioSource mainMenu;
	private AudioSource sheep;
	private AudioSource ice;
	#endregion


	void Start () 
	{	
		if(instance == null)
			instance = this;

		// GetAudio fills the source fields that backgroundMusic.Play below and the play methods
		// rely on.
		GetAudio();
		UpdateMusic();
		
		if(PlayerPrefs.GetInt("MusicOff") == 1)
			AudioListener.volume = 0;

		// Music starts even when muted. Volume 0 keeps it silent, so unmuting makes it heard
		// without a restart.
		backgroundMusic.Play();
	}

	private void GetAudio()
	{
		// Each child must exist with exactly this name. Otherwise the Transform lookup yields null
		// and the GetComponent call on it throws.
		backgroundMusic = GetComponent<AudioSource>();
		jump = transform.FindChild("Jump").GetComponent<AudioSource>();
		fallWater = transform.FindChild("FallWater").GetComponent<AudioSource>();
		fallGarbage = transform.FindChild("FallGarbage").GetComponent<AudioSource>();
		fallSpace = transform.FindChild("FallSpace").GetComponent<AudioSource>();
		gameOver = transform.FindChild("GameOver").GetComponent<AudioSource>();
		countdown = transform.FindChild("Countdown").GetComponent<AudioSource>();
		buttonPress = transform.FindChild("ButtonPress").GetComponent<AudioSource>();
		buyButton = transform.FindChild("BuyButton").GetComponent<AudioSource>();
		bonusDiamonds = transform.FindChild("BonusDiamonds").GetComponent<AudioSource>();
		characterSwap = transform.FindChild("CharacterSwap").GetComponent<AudioSource>();
		backgroundSwap = transform.FindChild("BackgroundSwap").GetComponent<AudioSource>();
		inGame = transform.FindChild("InGame").GetComponent<AudioSource>();
		mainMenu = transform.FindChild("MenuSound").GetComponent<AudioSource>();
		sheep = transform.FindChild("Sheep").GetComponent<AudioSource>();
		ice = transform.FindChild("Ice").GetComponent<AudioSource>();
	}

	public void SwitchAudio()
	{
		// Example: a stored value of 0 leaves isAudioOn true, so a call mutes, writes 1 and logs
		// TurnedMusicOff; the next call reverses all three.
		if(isAudioOn)
		{
			isAudioOn = false;
			AudioListener.volume = 0;
			PlayerPrefs.SetInt("MusicOff", 1);

			// Log event Off
			EventController.instance.LogEvent("TurnedMusicOff", 1);
		}
		else
		{
			isAudioOn = true;
			AudioListener.volume = 1;
			PlayerPrefs.SetInt("MusicOff", 0);

			// Log event On
			EventController.instance.LogEvent("TurnedMusicOn", 1);
		}
		UIController.Instance.UpdateMusicButton();
	}

	public void UpdateMusic()
	{
		// Any positive value means muted. An absent key reads as 0, so a first run has sound on.
		if(PlayerPrefs.GetInt("MusicOff") > 0)
		{
			isAudioOn = false;
			AudioListener.volume = 0;
		}
		else
		{
			isAudioOn = true;
			AudioListener.volume = 1;
		}
	}

	public void PlaySoundEffect(SoundEffects effect)
	{
		// A value without a case plays nothing. The in-game and menu tracks have their own start
		// and stop methods.
		switch(effect)
		{
			case SoundEffects.Jump:
				jump.Play();
				break;
			case SoundEffects.FallWater:
				fallWater.Play();
				break;
			case SoundEffects.FallGarbage:
				fallGarbage.Play();
				break;
			case SoundEffects.FallSpace:
				fallSpace.Play();
				break;
			case SoundEffects.GameOver:
				gameOver.Play();
				break;
			case SoundEffects.Countdown:
				countdown.Play();
				break;
			case SoundEffects.ButtonPress:
				buttonPress.Play();
				break;
			case SoundEffects.BuyButton:
				buyButton.Play();
				break;

			case SoundEffects.BonusDiamonds:
				bonusDiamonds.Play();
				break;

			case SoundEffects.CharacterSwap:
				characterSwap.Play();
				break;

			case SoundEffects.BackgroundSwap:
				backgroundSwap.Play();
				break;

			case SoundEffects.Sheep:
				sheep.Play();
				break;
			case SoundEffects.Ice:
				ice.Play();
				break;
		}
	}

	public void PlaySoundEffectString(string effect)
	{
		// Uses the same mapping keyed by text, matched exactly and case-sensitively, so "jump" or
		// any unlisted string plays nothing.
		switch(effect)
		{
			case "Jump":
				jump.Play();
				break;
			case "FallWater":
				fallWater.Play();
				break;
			case "FallGarbage":
				fallGarbage.Play();
				break;
			case "FallSpace":
				fallSpace.Play();
				break;
			case "GameOver":
				gameOver.Play();
				break;
			case "Countdown":
				countdown.Play();
				break;
			case "ButtonPress":
				buttonPress.Play();
				break;
			case "BuyButton":
				buyButton.Play();
				break;
			case "BonusDiamonds":
				bonusDiamonds.Play();
				break;
			case "CharacterSwap":
				characterSwap.Play();
				break;
			case "BackgroundSwap":
				backgroundSwap.Play();
				break;
			case "Sheep":
				sheep.Play();
				break;
			case "Ice":
				ice.Play();
				break;
		}
	}

	public void StartInGameSound()
	{
		inGame.Play ();
	}

	public void StopInGameSound()
	{
		inGame.Stop ();
	}

	public void PauseInGameSound()
	{
		// Pausing keeps the position for UnPauseInGameSound, whereas stopping and then starting
		// again plays from the beginning.
		inGame.Pause ();
	}

	public void UnPauseInGameSound()
	{
		inGame.UnPause ();
	}


	public void StartMenuSound()
	{
		// Repeated calls leave a playing menu track alone instead of restarting it.
		if(!mainMenu.isPlaying)
			mainMenu.Play ();
	}


	public void StopMenuSound()
	{
		mainMenu.Stop ();
	}


}
