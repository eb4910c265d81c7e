/*
 * Drives the store screen. It steps a character index and a background index through arrays set in
 * the Inspector, redraws the sprites, scene props, prices and buttons for the current pair, and
 * stores ownership and selections in PlayerPrefs under keys such as "Character"+index and
 * "BackgroundUnlocked"+index. Start loads the saved pair and waits for UIController.Instance
 * before the first redraw; EnterStore, the Change and Set methods and BuyCharacter then call the
 * Update and Check helpers, which read the shared selCharacter and selBackground fields.
 * Background unlocking takes two steps: UnlockBackgrounds raises a "BackgroundToUnlock" flag, and
 * UpdateBackgroundInfo turns that flag into a real unlock the next time the locked background is
 * shown.
 */
using UnityEngine;
using System.Collections;

public class StoreController : MonoBehaviour 
{ 
	/// <summary>
	/// Assigned in Start only while still null, so the first StoreController to start keeps the
	/// slot.
	/// </summary>
	public static StoreController instance;

	[Header("Store UI")]
	public Animator BuyAnimator;
	public SpriteRenderer character;
	public SpriteRenderer characterTopo;
	public SpriteRenderer BackGroundPart;
	public GameObject castleTower;
	public GameObject castleChains;
	public GameObject shipGrade, barRope;
	public GameObject dojoObjects, islandObjects, spaceObjects;
	public GameObject skyClouds;
	public GameObject barObjetcs, barTrash;
	
	[Header("Store Elements")]
	public Sprite[] characters;
	/// <summary>
	/// Read with selBackground as the index, alongside backgroundParts, backgroundNames,
	/// backgroundUnlockPoints, backgroundUnlockTexts and backgroundEnemies.
	/// </summary>
	public Sprite[] backgrounds;
	public Sprite[] backgroundParts;
	public int[] characterPrices;
	public string[] characterIds;
	public string[] backgroundNames;
	public int[] backgroundUnlockPoints;
	public string[] backgroundUnlockTexts;
	public string[] backgroundEnemies;
	public Material normalMaterial;
	public Material grayScaleMaterial;

	/// <summary>
	/// Indexed by selCharacter - characters.Length, so these entries follow the last character when
	/// stepping right.
	/// </summary>
	public float[] DiamondPackValues;
	public Sprite[] DiamondPackSprites;
	public float[] DiamondPackPrices;

	public Sprite DoubleDiamondsSprite;
	public float DoubleDiamondPrice;

	public Sprite ExtraLifeSprite;
	public float ExtraLifePrice;

	public Sprite[] IcePowerSprites;
	public int[] IcePowerPrices;

	public Sprite[] SheepPowerSprites;
	public int[] SheepPowerPrices;
	public Sprite SheepSprite;

	public string[] PowerPrefNames;

	/// <summary>
	/// Index currently on screen; it may run past characters.Length-1 into the diamond pack
	/// entries.
	/// </summary>
	int selCharacter;
	int selBackground;

	/// <summary>
	/// Last owned pair, which VerifyPlayableCharacterAndBackground restores; both start at 0, and
	/// index 0 is always marked owned.
	/// </summary>
	int lastPlayableCharacter = 0;
	int lastPlayableBackground = 0;
	public string[] characterNames;

	public Animator WaterSquirt;

	void Start() 
	{ 
		if (instance == null) 
		{
			instance = this; 
		}
		// Written on every launch, so character 0 and background 0 always count as owned and there
		// is always a playable fallback.
		PlayerPrefs.SetInt("Character0", 1);
		PlayerPrefs.SetInt("BackgroundUnlocked0", 1);

		selCharacter = PlayerPrefs.GetInt("SelectedCharacter");
		selBackground = PlayerPrefs.GetInt("SelectedBackground");

		// A saved selection that is no longer owned leaves the fallback at 0.
		if(PlayerPrefs.GetInt("Character" + selCharacter) > 0)
		{
			lastPlayableCharacter = selCharacter;
		}
		if(PlayerPrefs.GetInt("BackgroundUnlocked" + selBackground) > 0)
		{
			lastPlayableBackground = selBackground;
		}

		// The coroutine's first step waits for end of frame, so UnlockBackgroundsFirstTime below
		// runs before the first redraw and its unlocks are already shown.
		StartCoroutine (WaitForUIInitialize ());

		UnlockBackgroundsFirstTime ();
	}
	/// <summary>
	/// Polls once per frame by starting a fresh copy of itself until UIController.Instance exists,
	/// then draws the store once.
	/// </summary>
	IEnumerator WaitForUIInitialize()
	{
		yield return new WaitForEndOfFrame ();
		if (UIController.Instance == null) 
		{
			StartCoroutine (WaitForUIInitialize ());
		} 
		else 
		{
		CheckCharacterButtons();
		CheckBackgroundButtons();
		UpdateCharacterInfo();
		UpdateBackgroundInfo();
		UpdatePlayButton(); 
		}
	}
	public void EnterStore()
	{
		UIController ui = UIController.Instance;
		// Takes the current selection as the fallback before the player starts browsing locked
		// items.
		lastPlayableBackground = selBackground;
		lastPlayableCharacter = selCharacter;

		Analytics.instance.LogScreen ("Store"); 

		EventController.instance.LogEvent ("OpenedStore", 1);

		character.enabled = true; 

		ui.StoreButton.interactable = false;

		// The store button is greyed and disabled while the store is open; Play restores it.
		ui.StoreButton.gameObject.GetComponent<UnityEngine.UI.Image>().material = grayScaleMaterial;
		UIController.Instance.BuyButtonDiamonds.gameObject.SetActive (false);

		CheckCharacterButtons();
		CheckBackgroundButtons();
		UpdateCharacterInfo();
		UpdateBackgroundInfo();
		UpdatePlayButton();  
	}
	/// <summary>
	/// Stepping right past the last character moves into the diamond packs. For example, with 18
	/// characters, selCharacter 18 gives pack 0 in UpdateDiamondPackInfo.
	/// </summary>
	public void ChangeCharacter(bool next) 
	{  
		if(next) 
			selCharacter += 1; 
		else selCharacter -= 1;
		if(selCharacter > characters.Length-1) 
		{
			// Play is disabled while a pack is shown, because a pack is not a character that can
			// be played.
			UIController.Instance.PlayButton.interactable = false;
			UIController.Instance.PlayButton.animator.SetTrigger("Idle");
			UIController.Instance.PlayButton.gameObject.GetComponent<UnityEngine.UI.Image>().material = grayScaleMaterial;
			UpdateDiamondPackInfo ();
		}
		else
		{
			UIController.Instance.BuyButtonDiamonds.gameObject.SetActive (false);
			UpdateCharacterInfo (); 
			UpdatePlayButton (); 
		}
		CheckCharacterButtons();
	}
	/// <summary>
	/// Returns to the last owned pair so that leaving the store does not keep a locked selection on
	/// screen.
	/// </summary>
	public void VerifyPlayableCharacterAndBackground () 
	{ 
		selCharacter = lastPlayableCharacter;
		selBackground = lastPlayableBackground;

		UpdateBackgroundInfo();
		CheckBackgroundButtons();
		UpdatePlayButton(); 
		UpdateCharacterInfo();
		CheckCharacterButtons();
		UpdatePlayButton();
	}
	public void ChangeBackground(bool next)
	{  
		if(next) 
			selBackground += 1; 
		else selBackground -= 1;

		UpdateBackgroundInfo();
		CheckBackgroundButtons();
		UpdatePlayButton();  
	}
	/// <summary>
	/// Hides the right arrow at or beyond the last character and the left arrow at 0 or below;
	/// between them both arrows are shown.
	/// </summary>
	void CheckCharacterButtons()
	{
		UIController ui = UIController.Instance;
		if(selCharacter >= characters.Length-1)
		{
			ui.CharacterLeftButton.SetActive(true); 
			ui.CharacterRightButton.SetActive(false); 
		}
		else if(selCharacter <= 0) 
		{
			ui.CharacterLeftButton.SetActive(false); 
			ui.CharacterRightButton.SetActive(true); 
		}
		else
		{
			ui.CharacterRightButton.SetActive(true); 
			ui.CharacterLeftButton.SetActive(true); 
		}

	}
	/// <summary>
	/// Same edge rule as CheckCharacterButtons, applied to the backgrounds array.
	/// </summary>
	void CheckBackgroundButtons()
	{
		UIController ui = UIController.Instance;
		if(selBackground >= backgrounds.Length-1)
		{ 
			ui.BackgroundLeftButton.SetActive(true); 
			ui.BackgroundRightButton.SetActive(false); 
		}
		else if(selBackground <= 0) 
		{
			ui.BackgroundRightButton.SetActive(true); 
			ui.BackgroundLeftButton.SetActive(false); 
		}
		else
		{
			ui.BackgroundRightButton.SetActive(true); 
			ui.BackgroundLeftButton.SetActive(true);
		}
	}

	void UpdatePowerInfo()
	{
		UIController ui = UIController.Instance;
		// Power slots follow the characters and the packs. For example, with 18 characters and 4
		// pack prices, selCharacter 22 gives case 0, 23 gives case 1 and 24 gives case 2; any
		// other value only resets the material.
		int numSpecial = selCharacter - characters.Length - DiamondPackPrices.Length;

		switch(numSpecial)
		{
			case 0:
			character.sprite = DoubleDiamondsSprite;
			ui.DiamondPackPrice.text = "$ " + DoubleDiamondPrice.ToString();
			UIController.Instance.BuyButtonDiamonds.gameObject.SetActive (true); 

			// Buying is disabled when the price is more than the saved balance or when the power
			// is already owned.
			if(DoubleDiamondPrice > PlayerPrefs.GetInt("TotalDiamonds") || PlayerPrefs.GetInt("DoubleDiamondsPower") > 0)
			{
				ui.BuyButtonObj.interactable = false;
				ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = grayScaleMaterial;
			}
			else
			{
				ui.BuyButtonObj.interactable = true;
				ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = normalMaterial;
			}

			// This slot uses the diamond-pack price and button, so the ordinary buy button is
			// hidden after its state is set.
			ui.BuyButtonObj.gameObject.SetActive(false);
			break;

			case 1:
			int iceLevel = PlayerPrefs.GetInt("IcePowerLevel");
			// The stored level is capped at 3 before indexing, so the sprite and price arrays are
			// read at index 3 at most. A stored level above 3 also keeps the buy button disabled.
			if(iceLevel > 3) 
				iceLevel = 3;
			character.sprite = IcePowerSprites[iceLevel];
			ui.CharacterPrice.text = IcePowerPrices[iceLevel].ToString();
			UIController.Instance.BuyButtonDiamonds.gameObject.SetActive (false); 
			ui.BuyButtonObj.gameObject.SetActive(true);

			if(IcePowerPrices[iceLevel] > PlayerPrefs.GetInt("TotalDiamonds") || PlayerPrefs.GetInt("IcePowerLevel") > 3)
			{
				ui.BuyButtonObj.interactable = false;
				ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = grayScaleMaterial;
			}
			else
			{
				ui.BuyButtonObj.interactable = true;
				ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = normalMaterial;
			}
			ui.BuyButtonObj.gameObject.SetActive(true);
			break;

			case 2:
			int sheepLevel = PlayerPrefs.GetInt("SheepPowerLevel");
			// Same level cap and buy rule as the ice power above, applied to the sheep power.
			if(sheepLevel > 3) 
				sheepLevel = 3;
				character.sprite = SheepPowerSprites[sheepLevel];
			ui.CharacterPrice.text = SheepPowerPrices[sheepLevel].ToString();
			UIController.Instance.BuyButtonDiamonds.gameObject.SetActive (false); 

			if(SheepPowerPrices[sheepLevel] > PlayerPrefs.GetInt("TotalDiamonds") || PlayerPrefs.GetInt("SheepPowerLevel") > 3)
			{
				ui.BuyButtonObj.interactable = false;
				ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = grayScaleMaterial;
			}
			else
			{
				ui.BuyButtonObj.interactable = true;
				ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = normalMaterial;
			}
			ui.BuyButtonObj.gameObject.SetActive(true);
			break;
		}

		character.material = normalMaterial;
	}

	void UpdateDiamondPackInfo()
	{
		UIController ui = UIController.Instance;
		// Offset past the characters, e.g. 18 characters and selCharacter 19 gives pack 1.
		int numPack = selCharacter-characters.Length;
		character.sprite = DiamondPackSprites[numPack]; 

		ui.DiamondPackPrice.text = "$ " + DiamondPackPrices[numPack].ToString();
		ui.BuyButtonObj.gameObject.SetActive(false);
		UIController.Instance.BuyButtonDiamonds.gameObject.SetActive (true);
		character.material = normalMaterial;
		UIController.Instance.BuyButtonObj.gameObject.SetActive(true);
	}

	/// <summary>
	/// Called by name through Invoke, so renaming this method breaks TransformStoreCharIntoSheep.
	/// </summary>
	void TransformCharIntoSheep()
	{
		characterTopo.sprite = SheepSprite;
	}

	/// <summary>
	/// Called by name through Invoke from TransformBackStoreChar; it restores the sprite of the
	/// currently selected character.
	/// </summary>
	void TransformBackChar()
	{
		characterTopo.sprite = characters[selCharacter];

	}

	/// <summary>
	/// Spawns the smoke at once and swaps the sprite 0.5 seconds later; Play's CancelInvoke drops a
	/// swap that is still pending.
	/// </summary>
	public void TransformStoreCharIntoSheep() 
	{ 
		GameObject smoke = (GameObject)Instantiate(QueueController.Instance.SmokePrefab, characterTopo.transform.position + QueueController.Instance.Offset, Quaternion.identity); 
		Invoke("TransformCharIntoSheep", 0.5f); 
	}

	public void TransformBackStoreChar()
	{
		GameObject smoke = (GameObject)Instantiate(QueueController.Instance.SmokePrefab, characterTopo.transform.position + QueueController.Instance.Offset, Quaternion.identity); 
		Invoke("TransformBackChar", 0.5f);
	}


	/// <summary>
	/// Affordability decides whether the buy button can be used; ownership decides the grey tint
	/// and whether the buy button is shown at all.
	/// </summary>
	void UpdateCharacterInfo()
	{
		UIController ui = UIController.Instance;

		character.sprite = (characters[selCharacter]); 

		characterTopo.sprite = characters[selCharacter];
		characterTopo.flipX = true;

		ui.CharacterPrice.text = characterPrices[selCharacter].ToString();

		// Compared against the saved balance each time, so a spend elsewhere is reflected the next
		// time this runs.
		if(characterPrices[selCharacter] > PlayerPrefs.GetInt("TotalDiamonds"))
		{
			ui.BuyButtonObj.interactable = false;
			ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = grayScaleMaterial;
		}
		else
		{
			ui.BuyButtonObj.interactable = true;
			ui.BuyButtonObj.gameObject.GetComponent<UnityEngine.UI.Image>().material = normalMaterial;
		}

		if(PlayerPrefs.GetInt("Character" + selCharacter) > 0) 
		{
			character.material = normalMaterial;
			characterTopo.material = normalMaterial;
			UIController.Instance.BuyButtonObj.gameObject.SetActive(false); 
		}
		else
		{ 
			character.material = grayScaleMaterial;
			characterTopo.material = grayScaleMaterial;
			UIController.Instance.BuyButtonObj.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The balance is not checked here; UpdateCharacterInfo disables the buy button when the price
	/// is more than TotalDiamonds.
	/// </summary>
	public void BuyCharacter() 
	{
		 Analytics.instance.LogEvent ("Buy Character", characterNames[selCharacter], "Buy Character", 1);
		 
		EventController.instance.LogEvent("BoughtCharacter" + selCharacter, 1);

		int currentDiamonds = PlayerPrefs.GetInt("TotalDiamonds");
		currentDiamonds -= characterPrices[selCharacter];
		PlayerPrefs.SetInt("TotalDiamonds", currentDiamonds);

		EventController.instance.LogEvent("SpentDiamond", characterPrices[selCharacter]); 

		AudioManager.instance.PlaySoundEffect(SoundEffects.BuyButton);
		
		// Must be saved before the redraw below, so the character shows as owned and Play becomes
		// usable.
		PlayerPrefs.SetInt("Character" + selCharacter, 1);

		UpdateCharacterInfo();
		UpdatePlayButton();
		SocialController.instance.UnlockCharacterAchievement(selCharacter);
		SocialController.instance.VerifyCollectorsAchievements();

		BuyAnimator.SetTrigger("Buy");
	}
	/// <summary>
	/// Shows only the props that belong to the selected index, then applies normal or grey
	/// materials to the background and its extra renderers depending on whether it is unlocked.
	/// </summary>
	void UpdateBackgroundInfo()
	{
		UIController ui = UIController.Instance;

		if(selBackground > 0) //not Castle
		{
			castleTower.SetActive(false);
			castleChains.SetActive(false);
		}
		else //Is Castle
		{
			castleTower.SetActive(true);
			castleChains.SetActive(true);
		}

		if(selBackground == 1) //Ship
		{
			shipGrade.SetActive(true);
		}
		else shipGrade.SetActive(false);

		if(selBackground == 2) //Bar
		{
			barRope.SetActive(true);
		}
		else barRope.SetActive(false);

		if(selBackground == 4) //Space
		{
			BackGroundPart.gameObject.SetActive(false);
			spaceObjects.SetActive(true); 
		} 
		else 
		{
			BackGroundPart.gameObject.SetActive(true);
			spaceObjects.SetActive(false); 
		}

		barObjetcs.SetActive(selBackground == 2);

		barTrash.SetActive(selBackground == 2);
		
		if(selBackground == 5)
		{
			dojoObjects.SetActive(true);  
		} 
		else dojoObjects.SetActive(false); 

		if(selBackground == 6)
		{
			islandObjects.SetActive(true);  
		} 
		else islandObjects.SetActive(false);

		// Clouds are shown only for indices 0, 1, 3 and 6.
		if(selBackground == 1 || selBackground == 0 || selBackground == 3 || selBackground == 6)
		{
			skyClouds.SetActive (true); 

		}
		else skyClouds.SetActive (false); 

		QueueController.Instance.Renderer.sprite = backgrounds[selBackground];
		BackGroundPart.sprite = backgroundParts[selBackground];
		ui.BackgroundName.text = backgroundNames[selBackground];
		 
		if (PlayerPrefs.GetInt ("BackgroundUnlocked" + selBackground) > 0) 
		{
			ui.BackgroundUnlockText.text = "ENEMY: " + backgroundEnemies[selBackground];

			QueueController.Instance.Renderer.material = normalMaterial; 
			BackGroundPart.material = normalMaterial; 
			if(selBackground == 2)
			{
				SpriteRenderer[] barrels = barObjetcs.transform.GetComponentsInChildren<SpriteRenderer>();
				for(int i = 0; i < barrels.Length; i++)
				{
					barrels[i].material = normalMaterial;
				}

				SpriteRenderer rope = barRope.GetComponent<SpriteRenderer>();
				rope.material = normalMaterial;
			}
			else if(selBackground == 5)
			{
				// Assumes that the first child of dojoObjects carries the SpriteRenderer to tint.
				SpriteRenderer roof = dojoObjects.transform.GetChild(0).GetComponent<SpriteRenderer>();
				roof.material = normalMaterial;				
			}
			else if(selBackground == 6)
			{
				SpriteRenderer[] objs = islandObjects.transform.GetComponentsInChildren<SpriteRenderer>();
				for(int i = 0; i < objs.Length; i++) 
				{ 
					objs[i].material = normalMaterial; 
				}
			}
		} 
		else 
		{
			ui.BackgroundUnlockText.text = backgroundUnlockTexts[selBackground];

			QueueController.Instance.Renderer.material = grayScaleMaterial; 
			BackGroundPart.material = grayScaleMaterial; 
			if(selBackground == 2)
			{
				SpriteRenderer[] barrels = barObjetcs.transform.GetComponentsInChildren<SpriteRenderer>();
				for(int i = 0; i < barrels.Length; i++)
				{
					barrels[i].material = grayScaleMaterial;
				}

				SpriteRenderer rope = barRope.GetComponent<SpriteRenderer>();
				rope.material = grayScaleMaterial;
			}
			else if(selBackground == 5)
			{
				SpriteRenderer roof = dojoObjects.transform.GetChild(0).GetComponent<SpriteRenderer>();
				roof.material = grayScaleMaterial;

				ui.BackgroundUnlockText.text = backgroundUnlockTexts[selBackground];
			}
			else if(selBackground == 6)
			{
				ui.BackgroundUnlockText.text = backgroundUnlockTexts[selBackground];

				SpriteRenderer[] objs = islandObjects.transform.GetComponentsInChildren<SpriteRenderer>();
				for(int i = 0; i < objs.Length; i++) 
				{ 
					objs[i].material = grayScaleMaterial; 
				}
			}				

			// Completes a pending unlock raised by UnlockBackgrounds: it plays the animation,
			// saves the unlock and redraws 1.5 seconds later. The pending flag is left set, but
			// the unlocked check above skips this branch from then on.
			if(PlayerPrefs.GetInt("BackgroundToUnlock" + selBackground) > 0)
			{	
				UIController.Instance.RunUnlockBackgroundAnimation();
				PlayerPrefs.SetInt("BackgroundUnlocked" + selBackground, 1);
				EventController.instance.LogEvent("UnlockedBackground" + selBackground, 1);  
				StartCoroutine(UpdateScreenAfterUnlock()); 
			}
		} 
	} 

	/// <summary>
	/// The delay gives the unlock animation time to play before the colours and enemy text replace
	/// the locked view.
	/// </summary>
	IEnumerator UpdateScreenAfterUnlock()
	{
		yield return new WaitForSeconds(1.5f);
		UpdateBackgroundInfo();
	}

	
	/// <summary>
	/// Returns the first threshold above MaxScore, or 0 once every threshold has been reached. For
	/// example, with points {0, 50, 100}: a MaxScore of 70 steps min 0 to 1 to 2 and returns 100,
	/// while 120 reaches the last index and returns 0.
	/// </summary>
	public int ScoreToNextTheme()
	{
		int min = 0;
		
		int max = PlayerPrefs.GetInt("MaxScore");
		
		while(max >= backgroundUnlockPoints[min]) 
		{
			if(min < backgroundUnlockPoints.Length-1) min++;
			else return 0;
		}
		return backgroundUnlockPoints[min];
	}

	/// <summary>
	/// Starts at index 1 and reports each threshold the score meets. Reaching the last index
	/// returns before anything is reported for it.
	/// </summary>
	public void UnlockThemeAchievements(int score)
	{
		int min = 1;

		while (score >= backgroundUnlockPoints [min]) 
		{
			if (min < backgroundUnlockPoints.Length - 1) 
			{ 
				SocialController.instance.UnlockBackgroundAchievement (min);

				Analytics.instance.LogEvent ("Unlock Theme", backgroundNames [min],  "Player unlocked theme", 1);

				min ++; 
			}
			else return; 
		}
	}


	/// <summary>
	/// Play is usable only when the selected character and the selected background are both owned.
	/// </summary>
	void UpdatePlayButton()
	{ 
		if(PlayerPrefs.GetInt("Character" + selCharacter) > 0 && PlayerPrefs.GetInt("BackgroundUnlocked" + selBackground) > 0) 
		{ 
			UIController.Instance.PlayButton.interactable = true;
			UIController.Instance.PlayButton.animator.SetTrigger("Normal");
			UIController.Instance.PlayButton.gameObject.GetComponent<UnityEngine.UI.Image>().material = normalMaterial;
		}
		else
		{ 
			UIController.Instance.PlayButton.interactable = false;
			UIController.Instance.PlayButton.animator.SetTrigger("Idle");
			UIController.Instance.PlayButton.gameObject.GetComponent<UnityEngine.UI.Image>().material = grayScaleMaterial;
		
		} 
	} 
		 
	 
	public void Play() 
	{
		// Cancels any pending sheep or restore sprite swap from Invoke so that it does not fire
		// after the game has started.
		CancelInvoke();
		Analytics.instance.LogScreen ("Gameplay");

		// An unowned selection is not saved. The previously saved character is kept, and the same
		// applies to a background that is not unlocked.
		if(PlayerPrefs.GetInt("Character" + selCharacter) > 0) 
		{
			PlayerPrefs.SetInt("SelectedCharacter", selCharacter);
			lastPlayableCharacter = selCharacter;
		}
			if(PlayerPrefs.GetInt("BackgroundUnlocked" + selBackground) > 0) 
		{
			PlayerPrefs.SetInt("SelectedBackground", selBackground);
			lastPlayableBackground = selBackground;
		}
		character.enabled = false;
		UIController.Instance.StoreButton.interactable = true;
		UIController.Instance.StoreButton.gameObject.GetComponent<UnityEngine.UI.Image>().material = normalMaterial;
		UIController.Instance.StartGame();
	}
	/// <summary>
	/// Jumps straight to a background and then runs the same redraw steps as ChangeBackground.
	/// </summary>
	public void SetBackground(int selectedBackground)
	{
		selBackground = selectedBackground;
		UpdateBackgroundInfo();
		CheckBackgroundButtons();
		UpdatePlayButton();
	}

	/// <summary>
	/// Unlocks backgrounds 0 to 4 silently from the saved best score, with no animation and no
	/// achievement. This is the direct path, unlike the pending flag used in UnlockBackgrounds.
	/// </summary>
	void UnlockBackgroundsFirstTime()
	{
		int max = PlayerPrefs.GetInt("MaxScore");

		for(int i = 0; i < 5; i++)
		{
			if(backgroundUnlockPoints[i] <= max && PlayerPrefs.GetInt("BackgroundUnlocked" + i) <= 0)
			{
				PlayerPrefs.SetInt("BackgroundUnlocked" + i, 1);
				EventController.instance.LogEvent("UnlockedBackground" + i, 1);  
			}
		}
		
	}
	/// <summary>
	/// Only marks backgrounds as pending; each one is really unlocked by UpdateBackgroundInfo once
	/// it is viewed. Each rule checks the unlocked flag, so a background that is already unlocked
	/// does not raise the flag again.
	/// </summary>
	public void UnlockBackgrounds(int newScore)
	{
		for(int i = 0; i < 5; i++)
		{
			if(backgroundUnlockPoints[i] <= newScore && PlayerPrefs.GetInt("BackgroundUnlocked" + i) <= 0)
			{
				PlayerPrefs.SetInt("BackgroundToUnlock" + i, 1);
				UIController.Instance.NewThemeUnlocked();
				SocialController.instance.UnlockBackgroundAchievement (i);
			}
		}

		int last1st = PlayerPrefs.GetInt("LastScore1");
		int last2nd = PlayerPrefs.GetInt("LastScore2");
		int last3rd = PlayerPrefs.GetInt("LastScore3");
		// Background 5 needs the last two scores to be 150 or more; background 6 needs the last
		// three scores to be 300 or more.
		if(last1st >= 150 && last2nd >= 150 && PlayerPrefs.GetInt("BackgroundUnlocked5") <= 0)
		{
			PlayerPrefs.SetInt("BackgroundToUnlock5", 1);
			UIController.Instance.NewThemeUnlocked();
			SocialController.instance.UnlockBackgroundAchievement (5);
		}
	
		if(last1st >= 300 && last2nd >= 300 & last3rd >= 300 && PlayerPrefs.GetInt("BackgroundUnlocked6") <= 0)
		{
			PlayerPrefs.SetInt("BackgroundToUnlock6", 1);
			UIController.Instance.NewThemeUnlocked();
			SocialController.instance.UnlockBackgroundAchievement (6);
		}

		// Backgrounds 7 and 8 also depend on the saved character index (16 or 17) and the latest
		// score. These two raise no achievement.
		if(PlayerPrefs.GetInt("SelectedCharacter") == 16 && last1st >= 500 && PlayerPrefs.GetInt("BackgroundUnlocked7") <= 0)
		{
			PlayerPrefs.SetInt("BackgroundToUnlock7", 1);
			UIController.Instance.NewThemeUnlocked();

		}

		if(PlayerPrefs.GetInt("SelectedCharacter") == 17 && last1st >= 600 && PlayerPrefs.GetInt("BackgroundUnlocked8") <= 0)
		{
			PlayerPrefs.SetInt("BackgroundToUnlock8", 1);
			UIController.Instance.NewThemeUnlocked();

		}
	}

	/// <summary>
	/// Background 4 has no case here, so nothing is triggered for it.
	/// </summary>
	public void Squirt()
	{
		switch(selBackground)
		{ 
		case 0:
			StartCoroutine (waitToSquirt ());
			break;
		case 1:
			StartCoroutine (waitToSquirtDock ());
			break;
		case 2:			
			StartCoroutine (waitToShakeTrash ());
			break;
		case 3:			
			StartCoroutine (waitToSquirt ());
			break;
		case 5:			
			StartCoroutine (waitToSquirt2 ());
			break;
		case 6:			
			StartCoroutine (waitToSquirt ());
			break; 
		case 7:			
			StartCoroutine (waitToSquirtCandy ());
			break;
		case 8:			
			StartCoroutine (waitToSquirtPixel ());
			break;
		}
	}

	/// <summary>
	/// Shorter delay than the other triggers: 0.6 seconds instead of 1 second.
	/// </summary>
	IEnumerator waitToShakeTrash()
	{
		yield return new WaitForSeconds(0.6f);
		WaterSquirt.SetTrigger("Trash");
	} 

	/// <summary>
	/// Shared by backgrounds 0, 3 and 6.
	/// </summary>
	IEnumerator waitToSquirt()
	{
		yield return new WaitForSeconds(1f);
		WaterSquirt.SetTrigger("Squirt");
	}
	IEnumerator waitToSquirt2()
	{
		yield return new WaitForSeconds(1f);
		WaterSquirt.SetTrigger("Squirt2");
	} 

	IEnumerator waitToSquirtDock()
	{
		yield return new WaitForSeconds(1f);
		WaterSquirt.SetTrigger("SquirtDock");
	}  

	IEnumerator waitToSquirtCandy()
	{
		yield return new WaitForSeconds(1f);
		WaterSquirt.SetTrigger("Candy");
	}
	IEnumerator waitToSquirtPixel() 
	{
		yield return new WaitForSeconds(1f);
		WaterSquirt.SetTrigger("Pixel");
	}
}
