/*
 * Runs an upgrade store as a carousel driven by one shared index, selCharacter, which walks three
 * ranges in order: character sprites, real-money diamond packs, then three diamond-priced powers
 * (double diamonds, ice, sheep). ChangeCharacter moves the index and picks the range. It then
 * calls UpdateDiamondPackInfo or UpdatePowerInfo to set the preview sprite, its gray or normal
 * material, the price text and which of two buy buttons shows, and finally calls
 * CheckCharacterButtons to show or hide the arrows. BuyCharacter repeats the same index arithmetic
 * to spend TotalDiamonds on power levels, or hands pack and double-diamond purchases to
 * ShopController. Power levels and the diamond balance live in PlayerPrefs, so the power view
 * rereads them on each refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class Store2Controller : MonoBehaviour 
{
	/// <summary>
	/// Set by the first Store2Controller whose Start runs; later instances leave it unchanged.
	/// </summary>
	public static Store2Controller instance;

	[Header("Store UI")]
	public Animator BuyAnimator;
	public SpriteRenderer character;

	[Header("Store Elements")]
	public Sprite[] characters;
	public int[] characterPrices;
	public string[] characterIds;

	public Material normalMaterial;
	public Material grayScaleMaterial;

	public float[] DiamondPackValues;
	public Sprite[] DiamondPackSprites;
    /// <summary>
    /// CheckCharacterButtons, UpdatePowerInfo and BuyCharacter take DiamondPackPrices.Length as the
    /// pack count when they locate the power range, and UpdateDiamondPackInfo indexes it in
    /// parallel with DiamondPackSprites.
    /// </summary>
    public float[] DiamondPackPrices;

    public Sprite DoubleDiamondsSprite;
    public float DoubleDiamondPrice;

    public Sprite ExtraLifeSprite;
    public float ExtraLifePrice;

    /// <summary>
    /// Indexed by the displayed level, which UpdatePowerInfo keeps between 1 and 4.
    /// </summary>
    public Sprite[] IcePowerSprites;
    /// <summary>
    /// Indexed by the level being reached (stored IcePowerLevel plus one), so entry n is the price
    /// of level n.
    /// </summary>
    public int[] IcePowerPrices;

    public Sprite[] SheepPowerSprites;
    public int[] SheepPowerPrices;

    public TextMesh powerInfoText;

    public string[] PowerPrefNames;
    public string[] characterNames;

	[Header("Power Info")]
	public GameObject[] powerInfo;
	public TextMesh[] powerLevels;
	public TextMesh[] powerTexts;

	/// <summary>
	/// Carousel position: 0 to characters.Length-1 are characters, the next
	/// DiamondPackPrices.Length positions are packs, and the three after those are double diamonds,
	/// ice and sheep. -1 means nothing is selected yet, so the first ChangeCharacter(true) lands on
	/// 0.
	/// </summary>
	private int selCharacter;

	void Start()
	{
		if(instance == null)
		{
			instance = this;
		}

        // Written again on every Start, so the first character and background stay marked as
        // unlocked.
        PlayerPrefs.SetInt("Character0", 1);
        PlayerPrefs.SetInt("BackgroundUnlocked0", 1);

        selCharacter = -1;

		// UIController.Instance may not exist yet when Start runs, so the arrow setup waits until
		// it does.
		StartCoroutine(WaitForUIInitialize());

        Debug.Log("DOUBLE: " + PlayerPrefs.GetInt("DoubleDiamondsPower", 0));
        Debug.Log("ICE: " + PlayerPrefs.GetInt("IcePowerLevel", 0));
        Debug.Log("SHEEP: " + PlayerPrefs.GetInt("SheepPowerLevel", 0));
	}

	IEnumerator WaitForUIInitialize()
	{
		yield return new WaitForEndOfFrame();

		if(UIController.Instance == null)
		{
			// Starts a fresh copy that checks again after the next frame, and this copy ends; the
			// chain continues until UIController.Instance appears.
			StartCoroutine(WaitForUIInitialize());
		}
		else
		{
			CheckCharacterButtons();
		}
	}

	public void EnterStore()
	{
        UIController ui = UIController.Instance;
		// Reset to -1 so that ChangeCharacter(true) below opens the store at position 0 every
		// time.
		selCharacter = -1;

        Analytics.instance.LogScreen("Store Upgrade");
        EventController.instance.LogEvent("OpenedUpgradeStore", 1);

        character.enabled = true;
        // Stays disabled while the store is open; Play turns it back on.
        ui.UpgradeButton.interactable = false;
        ui.UpgradeButton.GetComponent<Image>().material = grayScaleMaterial;
        UIController.Instance.BuyButtonUpgradeDiamonds.gameObject.SetActive(false);

		ChangeCharacter(true);

        CheckCharacterButtons();
	}

	/// <summary>
	/// Steps one position and redraws for the range it lands in. Example with 3 characters and 2
	/// packs: positions 3 and 4 show packs, and positions 5 to 7 show powers. This method bounds
	/// the pack range with DiamondPackSprites.Length while the others use DiamondPackPrices.Length,
	/// so the ranges agree only while the two arrays have the same length.
	/// </summary>
	public void ChangeCharacter(bool next)
	{
		if(next)
		{
			selCharacter += 1;
		}
		else
		{
			selCharacter -= 1;
		}

		// Clears the panels first, so a panel from the previous power does not stay visible after
		// moving to a pack or a character.
		HidePowerInfo();

        if (selCharacter > characters.Length + DiamondPackSprites.Length - 1)
        {
            CheckPlayButton();
			UpdatePowerInfo();
        }
        else if (selCharacter > characters.Length - 1)
        {
			CheckPlayButton();
            UpdateDiamondPackInfo();
        }
        else
        {
            // At character positions this only hides the real-money button; the preview sprite and
            // the other buttons are left as they were.
            UIController.Instance.BuyButtonUpgradeDiamonds.gameObject.SetActive(false);
        }

        CheckCharacterButtons();
	}

    /// <summary>
    /// Copies the main PlayButton's interactable state to the store's play button and swaps the
    /// animator trigger and material to match.
    /// </summary>
    void CheckPlayButton()
    {
        if (!UIController.Instance.PlayButton.interactable)
        {
            UIController.Instance.UpgradePlayButton.interactable = false;
            UIController.Instance.UpgradePlayButton.animator.SetTrigger("Idle");
            UIController.Instance.UpgradePlayButton.GetComponent<Image>().material = grayScaleMaterial;
        }
        else
        {
            UIController.Instance.UpgradePlayButton.interactable = true;
            UIController.Instance.UpgradePlayButton.animator.SetTrigger("Normal");
            UIController.Instance.UpgradePlayButton.GetComponent<Image>().material = normalMaterial;
        }

    }

    /// <summary>
    /// Only refreshes the arrow buttons.
    /// </summary>
    public void VerifyPlayableCharacterAndBackground()
    {
        CheckCharacterButtons();
    }

    /// <summary>
    /// The right arrow hides at characters.Length + DiamondPackPrices.Length + 2, the sheep
    /// position and last slot. The left arrow hides at 0 and at -1.
    /// </summary>
    void CheckCharacterButtons()
    {
        UIController ui = UIController.Instance;

        if (selCharacter <= 0)
        {
            ui.UpgradeLeftButton.SetActive(false);
            ui.UpgradeRightButton.SetActive(true);
        }
        else if (selCharacter >= characters.Length + DiamondPackPrices.Length + 2)
        {
            ui.UpgradeLeftButton.SetActive(true);
            ui.UpgradeRightButton.SetActive(false);
        }
        else
        {
            ui.UpgradeLeftButton.SetActive(true);
            ui.UpgradeRightButton.SetActive(true);
        }
    }

	public void UpdatePowerInfo()
    {
        UIController ui = UIController.Instance;
        // 0, 1 and 2 select double diamonds, ice and sheep; for any other value the switch does
        // nothing.
        int index = selCharacter - characters.Length - DiamondPackPrices.Length;

        switch(index)
        {
            // Double Diamonds
            case 0:
                character.sprite = DoubleDiamondsSprite;
                ui.UpgradeDiamondPackPrice.text = "$ " + DoubleDiamondPrice.ToString();

                UIController.Instance.BuyButtonUpgradeDiamonds.gameObject.SetActive(true);

				powerInfo[0].SetActive(true);
				powerInfo[1].SetActive(false);
				powerInfo[2].SetActive(false);

                // The diamond-priced button's state is set here, but that button is hidden at the
                // end of this case. Only the real-money button with the dollar price is offered,
                // and only until the power is owned.
                if (DoubleDiamondPrice > PlayerPrefs.GetInt("TotalDiamonds") || PlayerPrefs.GetInt("DoubleDiamondsPower") > 0)
                {
                    ui.BuyButtonUpgrade.interactable = false;
                    ui.BuyButtonUpgrade.gameObject.GetComponent<Image>().material = grayScaleMaterial;
                }
                else
                {
                    ui.BuyButtonUpgrade.interactable = true;
                    ui.BuyButtonUpgrade.gameObject.GetComponent<Image>().material = normalMaterial;
                }

                if (PlayerPrefs.GetInt("DoubleDiamondsPower") > 0)
                {
                    character.material = normalMaterial;

                    UIController.Instance.BuyButtonUpgradeDiamonds.gameObject.SetActive(false);
                }
                else
                {
                    character.material = grayScaleMaterial;
                }

                UIController.Instance.BuyButtonUpgrade.gameObject.SetActive(false);

                break;

            // Ice
            case 1:
				// The displayed level is the stored level clamped to 1..4, so stored 0 and stored
				// 1 both show LVL 1.
				int tempIce = PlayerPrefs.GetInt("IcePowerLevel") <= 0 ? 1 : PlayerPrefs.GetInt("IcePowerLevel");

                Debug.Log("ICE: " + tempIce);

				if(tempIce > 4)
				{	
					tempIce = 4;
				}

				int itemIcePrice = 0;

				// For stored levels below 4, the price index always works out to the stored level
				// plus one: stored 0 gives 1, stored 1 gives 2, stored 3 gives 4. This matches the
				// index BuyCharacter charges.
				if(PlayerPrefs.GetInt("IcePowerLevel") == 0)
				{
					itemIcePrice = tempIce;
				}
				else
				{
					itemIcePrice = tempIce + 1;
				}

				int curIceLevel = tempIce;

				powerInfo[0].SetActive(false);
				powerInfo[1].SetActive(true);
				powerInfo[2].SetActive(false);

				powerLevels[0].text = "LVL: " + curIceLevel.ToString();
				// The duration is read at the displayed level. For example, a duration of 15 gives
				// 15/3 = 5, which is shown as 4 seconds.
				int IceAmount = (int)(PowerManager.Instance.IceDuration[curIceLevel] / 3f);
				powerTexts[0].text = string.Format("Slow down\nthe timer\nfor {0} seconds.", IceAmount-1);

				// power char
                character.sprite = IcePowerSprites[tempIce];
                // power char end

				UIController.Instance.BuyButtonUpgradeDiamonds.gameObject.SetActive(false);

                // At displayed level 4 there is nothing left to buy, so the upgrade button is
                // hidden instead of priced.
                if (tempIce >= 4)
                {
					UIController.Instance.BuyButtonUpgrade.gameObject.SetActive(false);
                }
                else
                {
                    ui.UpgradePrice.text = IcePowerPrices[itemIcePrice].ToString();

                    if (IcePowerPrices[itemIcePrice] > PlayerPrefs.GetInt("TotalDiamonds") || PlayerPrefs.GetInt("IcePowerLevel") > 3)
                    {
                        ui.BuyButtonUpgrade.interactable = false;
                        ui.BuyButtonUpgrade.gameObject.GetComponent<Image>().material = grayScaleMaterial;
                    }
                    else
                    {
                        ui.BuyButtonUpgrade.interactable = true;
                        ui.BuyButtonUpgrade.gameObject.GetComponent<Image>().material = normalMaterial;
                    }

					UIController.Instance.BuyButtonUpgrade.gameObject.SetActive(true);
                }

                // The preview stays gray until at least one level is owned.
                if (PlayerPrefs.GetInt("IcePowerLevel") > 0)
                {
                    character.material = normalMaterial;
                }
                else
                {
                    character.material = grayScaleMaterial;
                }

                break;

            case 2:
                // Uses the same clamping and price indexing as ice: stored 2 shows LVL 2 and
                // prices entry 3.
                int tempSheep = PlayerPrefs.GetInt("SheepPowerLevel") <= 0 ? 1 : PlayerPrefs.GetInt("SheepPowerLevel");

                if (tempSheep > 4)
                {
                    tempSheep = 4;
                }

				int itemSheepPrice = 0;

				if(PlayerPrefs.GetInt("SheepPowerLevel") == 0)
				{
					itemSheepPrice = tempSheep;
				}
				else
				{
					itemSheepPrice = tempSheep + 1;
				}

				powerInfo[0].SetActive(false);
				powerInfo[1].SetActive(false);
				powerInfo[2].SetActive(true);

				int curSheepLevel = tempSheep;

				powerLevels[1].text = "LVL: " + curSheepLevel.ToString();
				int SheepAmount = (int)(PowerManager.Instance.SheepDuration[curSheepLevel] / 3f);
				powerTexts[1].text = string.Format("Transform everyone\ninto sheeps\nfor {0} seconds.", SheepAmount-1);

				// power char
                character.sprite = SheepPowerSprites[tempSheep];
                // power char end

				UIController.Instance.BuyButtonUpgradeDiamonds.gameObject.SetActive(false);

                if (tempSheep >= 4)
                {
                    UIController.Instance.BuyButtonUpgrade.gameObject.SetActive(false);
                }
                else
                {
                    ui.UpgradePrice.text = SheepPowerPrices[itemSheepPrice].ToString();

                    if (SheepPowerPrices[itemSheepPrice] > PlayerPrefs.GetInt("TotalDiamonds") || PlayerPrefs.GetInt("SheepPowerLevel") > 3)
                    {
                        ui.BuyButtonUpgrade.interactable = false;
                        ui.BuyButtonUpgrade.gameObject.GetComponent<Image>().material = grayScaleMaterial;
                    }
                    else
                    {
                        ui.BuyButtonUpgrade.interactable = true;
                        ui.BuyButtonUpgrade.gameObject.GetComponent<Image>().material = normalMaterial;
                    }

					UIController.Instance.BuyButtonUpgrade.gameObject.SetActive(true);
                }

                if (PlayerPrefs.GetInt("SheepPowerLevel") > 0)
                {
                    character.material = normalMaterial;
                }
                else
                {
                    character.material = grayScaleMaterial;
                }

                break;
        }
    }

	/// <summary>
	/// ChangeCharacter calls this before each redraw, and UpdatePowerInfo then turns on only the
	/// panel for the current power.
	/// </summary>
	public void HidePowerInfo()
	{
		powerInfo[0].SetActive(false);
		powerInfo[1].SetActive(false);
		powerInfo[2].SetActive(false);
	}

    void UpdateDiamondPackInfo()
    {
        UIController ui = UIController.Instance;

        // The pack index is the offset past the characters. With 3 characters, position 4 reads
        // pack entry 1.
        character.sprite = DiamondPackSprites[selCharacter - characters.Length];
        ui.UpgradeDiamondPackPrice.text = "$ " + DiamondPackPrices[selCharacter - characters.Length].ToString();
        UIController.Instance.BuyButtonUpgrade.gameObject.SetActive(false);
        UIController.Instance.BuyButtonUpgradeDiamonds.gameObject.SetActive(true);
        character.material = normalMaterial;

        UIController.Instance.BuyButtonUpgrade.gameObject.SetActive(false);
    }

	/// <summary>
	/// Buys whatever sits at the current position; character positions match neither block and buy
	/// nothing.
	/// </summary>
	public void BuyCharacter()
	{
		if (selCharacter > characters.Length + DiamondPackPrices.Length - 1)
        {
            switch (selCharacter - characters.Length - DiamondPackPrices.Length)
            {
                case 0 : ShopController.instance.BuyDoubleDiamonds(); break;
                case 1 :
                    {
                        // The next level must be affordable and no higher than 4. The new level
                        // and balance are saved before UpdatePowerInfo so the refreshed price and
                        // button use them. Example: at level 1 with 100 diamonds and a level-2
                        // price of 60, the level becomes 2 and 40 diamonds remain.
                        int tempLevelIce = PlayerPrefs.GetInt("IcePowerLevel") + 1;
                        int totalIce = PlayerPrefs.GetInt("TotalDiamonds");

                        if (totalIce >= IcePowerPrices[tempLevelIce] && tempLevelIce <= 4)
                        {
                            PlayerPrefs.SetInt("IcePowerLevel", tempLevelIce);
                            totalIce -= IcePowerPrices[tempLevelIce];
                            PlayerPrefs.SetInt("TotalDiamonds", totalIce);

                            EventController.instance.LogEvent("SpentDiamond", IcePowerPrices[tempLevelIce]);

                            UpdatePowerInfo();

                            EventController.instance.LogEvent("BoughtUpgradeIce", 1);

                            AudioManager.instance.PlaySoundEffect(SoundEffects.BuyButton);
                        }

                        break;
                    }
                case 2 :
                    {
                        // Same rule and save-then-refresh order as ice, applied to SheepPowerLevel
                        // and SheepPowerPrices.
                        int tempLevelSheep = PlayerPrefs.GetInt("SheepPowerLevel") + 1;
                        int totalSheep = PlayerPrefs.GetInt("TotalDiamonds");

                        if (totalSheep >= SheepPowerPrices[tempLevelSheep] && tempLevelSheep <= 4)
                        {
                            PlayerPrefs.SetInt("SheepPowerLevel", tempLevelSheep);
                            totalSheep -= SheepPowerPrices[tempLevelSheep];
                            PlayerPrefs.SetInt("TotalDiamonds", totalSheep);

                            EventController.instance.LogEvent("SpentDiamond", SheepPowerPrices[tempLevelSheep]);

                            UpdatePowerInfo();

                            EventController.instance.LogEvent("BoughtUpgradeSheep", 1);

                            AudioManager.instance.PlaySoundEffect(SoundEffects.BuyButton);
                        }

                        break;
                    }
            }
        }

        // Power positions also pass this test, but their index is at least
        // DiamondPackPrices.Length, so with two or more packs they match neither branch. Only the
        // first two packs have purchase calls.
        if (selCharacter > characters.Length - 1)
        {
            int index = selCharacter - characters.Length;

            if (index == 0) ShopController.instance.Buy1500Diamonds();
            if (index == 1) ShopController.instance.Buy4500Diamonds();
        }
    }

	public void Play()
	{
		// Cancels any pending Invoke calls on this component before gameplay starts.
		CancelInvoke();
        Analytics.instance.LogScreen("Gameplay");

        // Hides the store preview sprite and re-enables the upgrade button that EnterStore disabled.
        character.enabled = false;
        UIController.Instance.UpgradeButton.interactable = true;
        UIController.Instance.UpgradeButton.GetComponent<Image>().material = normalMaterial;
		UIController.Instance.StartGame();
	}
}
