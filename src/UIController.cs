/*
 * Drives the game's on-screen panels and turns touches into gameplay input, acting as one
 * scene-wide hub that other scripts reach through the static Instance. Each frame, Update
 * refreshes the diamond and score text. It sends each new touch that is not over a UI element to
 * LeftButton or RightButton by screen half, and those forward to QueueController only while
 * GameManager is InGame. The Show, Hide and Enter methods switch panel GameObjects, and the pause,
 * countdown and game-over screens pick one per-background overlay from the SelectedBackground
 * preference. State is shared through PlayerPrefs keys such as TotalDiamonds, SelectedBackground,
 * SelectedCharacter and FirstTutorial, and through the stopCountdown flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// Assigned in Start rather than Awake, so a script that reads it in its own Awake on first
    /// load still finds it null.
    /// </summary>
    public static UIController Instance;

    [Header("Panels")]
    public GameObject MainMenu;
    /// <summary>
    /// CreditsButton is switched by StartGame, ShowMainMenu and the store entry methods; the
    /// lowercase creditsButton under Credits is a separate reference switched only by ShowCredits.
    /// </summary>
    public GameObject PauseMenu, GameOverMenu, CountdownMenu, HighscoreMenu, MoneyBonusMenu, CreditsButton;
    public GameObject StoreMenu, UpgradeMenu;
    public GameObject Gameplay;
    public GameObject CountdownUnpause;
    /// <summary>
    /// Opacity is shown with the pause, game-over and countdown panels. Of the other five, those
    /// screens turn on at most one, chosen by SelectedBackground 0, 1, 5 or 6. HidePauseScreen,
    /// HideCountdown, StartGame, OpenStoreGameOver and ShowMainMenu turn all five off.
    /// </summary>
    public GameObject Opacity, ParteBarcoOpacidade, ParteCasteloOpacidade, ParteCasteloOpacidadeCorrente, DojoGameOver, IslandGameOver;
    public GameObject ScoreMenu, MoneyMenu;

    public GameObject ThemeUnlocked;

    public GameObject NewRecord;

    /// <summary>
    /// LittleDiamondStart and LittleDiamondEnd serve only as anchor positions, read by
    /// GetDiamondStart and GetMoneyDiamondEndPos.
    /// </summary>
    public GameObject AllMoneyMenu, LittleDiamondStart, LittleDiamondEnd;

    [Header("Score")]
    public Text CoinsGameOver;
    public Text CoinsStore, CountdownTimer, CountdownTimerUnpause, CoinsBonus;
    /// <summary>
    /// ScoreMesh is rewritten from GameManager.Instance.Score every frame in Update, so any other
    /// write to it lasts only until the next frame.
    /// </summary>
    public TextMesh ScoreMesh, MaxScoreMesh;
    public Animator ScoreBaloon;

    [Header("Timer")]
    public Slider TimerSlider;
    public Image TimerFill;

    [Header("Buttons")]
    public Button bonusDiamondsButton;
    public Button countdownButton;
    public Button payToContinueButton;
    /// <summary>
    /// ShowGameOver swaps imgBonus between normalMaterial and grayScaleMaterial by ad readiness, so
    /// the grey look always matches whether bonusDiamondsButton is interactable.
    /// </summary>
    public Image imgBonus, musicButton;
    public Sprite musicOn, musicOff;

    /// <summary>
    /// These are this component's own materials, used by ShowGameOver and ShowMainMenu;
    /// ShowCountdown uses the ones on StoreController instead.
    /// </summary>
    public Material normalMaterial, grayScaleMaterial;


    public GameObject CharacterLeftButton, CharacterRightButton;
    public GameObject BackgroundLeftButton, BackgroundRightButton;
    public GameObject UpgradeLeftButton, UpgradeRightButton;
    public Button PlayButton, UpgradePlayButton;
    public Button StoreButton;
    public Button UpgradeButton;
    public GameObject LeaderboardButton;

    public Button BuyButtonObj,BuyButtonDiamonds;
    public Button BuyButtonUpgrade, BuyButtonUpgradeDiamonds;

    [Header("Others")]
    public Slider PowerSlider;
    public Animation winDiamond;
    /// <summary>
    /// Set by Continue while an ad is playing and cleared by ShowCountdownUnpause; only UpdateTimer
    /// reads it, to mute the tick sound.
    /// </summary>
    private bool stopCountdown;
    public Animator UnlockBackgroundAnimation;
    public GameObject LittleDiamondsPrefab;
    public Vector3 LittleDiamondsBasePosition;

    public GameObject IceEnablePanel;
    public GameObject SheepEnablePanel;
    public GameObject IceScreenEffect;
    public GameObject DoubleDiamondsIcon;

    //Tutorial
    [Header("Tutorial")]
    public GameObject TutorialRight, TutorialLeft, opacityRight, opacityLeft;
    public Image imgTutorialRight, imgTutorialLeft;
    /// <summary>
    /// UpdateTutorialHeads indexes headCharacters by SelectedCharacter and headEnemies by
    /// SelectedBackground, so each array needs an entry for every value those preferences can hold.
    /// </summary>
    public Sprite[] headCharacters;
    public Sprite[] headEnemies;


    //Credits
    [Header("Credits")]
    public GameObject Credits;
    public GameObject creditsButton, creditsBackButton;

    [Header("Labels")]
    public Text CharacterPrice;
    public Text UpgradePrice;
    public Text DiamondPackPrice;
    public Text UpgradeDiamondPackPrice;
    public Text BackgroundName, BackgroundUnlockText;

    [Header("Ice power properties")]
    public Sprite IceBarFill;
    public Sprite NormalBarFill;

    #endregion

    #region Monobehaviour Callbacks

    private void Start()
    {
        Instance = this;

        // Fills the TOP label from the stored MaxScore before any game has run.
        UpdateHighscore();

        // Matches the music button sprite to the current AudioListener volume at launch.
        UpdateMusicButton();

        Analytics.instance.LogScreen("Main Menu");
        EventController.instance.LogEvent("EnteredMainMenu", 1);
    }

    private void Update()
    {
        // Reading the preference every frame means any change to TotalDiamonds, such as a purchase
        // or PayToContinue, appears on the next frame without a separate refresh call.
        CoinsStore.text = PlayerPrefs.GetInt("TotalDiamonds").ToString();
        ScoreMesh.text = GameManager.Instance.Score.ToString();

        // Only the touch at index 0 is checked, so in a frame where a touch at another index
        // begins, that touch triggers no move.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            int id = touch.fingerId;
            // Acting only on Began keeps a held finger from repeating the move. Skipping touches
            // over UI stops a press on a button such as pause from also counting as a left or
            // right tap.
            if ((touch.phase == TouchPhase.Began) && !EventSystem.current.IsPointerOverGameObject(id))
            {
                // Screen.width / 2 is integer division. With a width of 1080, x 539.9 is left and
                // x 540 is right; with 1081 the split is still 540.
                if (touch.position.x < Screen.width / 2)
                {
                    LeftButton();
                }
                else
                {
                    RightButton();
                }
            }
        }
    }

    #endregion

    #region User Interface
    /// <summary>
    /// Does not turn MainMenu back on, so the caller must show whatever screen comes next.
    /// </summary>
    public void HideStoreScreen()
    {
        StoreMenu.gameObject.SetActive(false);
        UpgradeMenu.gameObject.SetActive(false);
        HighscoreMenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only switches three panels; unlike EnterStore it calls neither StoreController nor
    /// GameManager.
    /// </summary>
    public void ShowStoreScreen()
    {
        StoreMenu.gameObject.SetActive(true);
        HighscoreMenu.gameObject.SetActive(true);
        MainMenu.gameObject.SetActive(false);
    }

    public void HidePauseScreen()
    {
        PauseMenu.gameObject.SetActive(false);
        Opacity.SetActive(false);
        ParteCasteloOpacidade.SetActive(false);
        ParteCasteloOpacidadeCorrente.SetActive(false);
        ParteBarcoOpacidade.SetActive(false);
        DojoGameOver.SetActive(false);
        IslandGameOver.SetActive(false);
        // The tutorial hints cover scores 0 to 2, so below 3 UpdateTutorial puts back the hints
        // that ShowPauseScreen hid.
        if (GameManager.Instance.Score < 3)
        {
            UpdateTutorial();
        }
    }

    public void ShowPauseScreen()
    {
        PauseMenu.gameObject.SetActive(true);
        Opacity.SetActive(true);
        // The tutorial hints are hidden so they do not sit over the pause menu; opacityLeft and
        // opacityRight are left as they are.
        TutorialLeft.SetActive(false);
        TutorialRight.SetActive(false);

        // Any SelectedBackground value other than 0, 1, 5 or 6 leaves the five overlays in
        // whatever state they already had.
        if (PlayerPrefs.GetInt("SelectedBackground") == 0)
        {
            ParteCasteloOpacidade.SetActive(true);
            ParteCasteloOpacidadeCorrente.SetActive(true);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 1)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(true);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 5)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(true);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 6)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(true);
            // Setting FirstTutorial here stops UpdateTutorial from switching opacityLeft and
            // opacityRight in later runs, just as reaching score 2 does.
            PlayerPrefs.SetInt("FirstTutorial", 1);
        }
    }

    public void ShowGameOver()
    {
        // The countdown panel is closed first, because game over can follow the continue
        // countdown.
        CountdownMenu.SetActive(false);
        GameOverMenu.SetActive(true);
        Opacity.SetActive(true);
        AllMoneyMenu.SetActive(true);

        if (PlayerPrefs.GetInt("SelectedBackground") == 0)
        {
            ParteCasteloOpacidade.SetActive(true);
            ParteCasteloOpacidadeCorrente.SetActive(true);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 1)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(true);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 5)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(true);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 6)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(true);
        }

        MoneyMenu.SetActive(true);
        MoneyBonusMenu.SetActive(false);

        // characterTopo and both score renderers are raised to sorting order 4 so they draw above
        // the overlay. StartGame, OpenStoreGameOver, ShowMainMenu and the store entry methods set
        // characterTopo back to 0.
        var sp = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            sp.sortingOrder = 4;
        }

        var sp1 = ScoreMenu.GetComponent<SpriteRenderer>();
        if (sp1 != null)
        {
            sp1.sortingOrder = 4;
        }

        // GetChild(0) needs ScoreMenu to have at least one child; with none, Unity throws before
        // the null check is reached.
        var sp2 = ScoreMenu.transform.GetChild(0).GetComponent<MeshRenderer>();
        if (sp2 != null)
        {
            sp2.sortingOrder = 4;
        }

        // Ad readiness is checked only when the panel opens. If an ad becomes ready later, the
        // button stays disabled until the next ShowGameOver. The trigger names must match states
        // in the button's animator.
        if (!AdsController.instance.IsReady())
        {
            bonusDiamondsButton.interactable = false;
            bonusDiamondsButton.animator.SetTrigger("Idle");
            imgBonus.material = grayScaleMaterial;
        }
        else
        {
            bonusDiamondsButton.interactable = true;
            bonusDiamondsButton.animator.SetTrigger("Normal");
            imgBonus.material = normalMaterial;
        }
    }

    public void ShowCountdown()
    {
        var sp = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            sp.sortingOrder = 4;
        }

        var sp1 = ScoreMenu.GetComponent<SpriteRenderer>();
        if (sp1 != null)
        {
            sp1.sortingOrder = 4;
        }

        var sp2 = ScoreMenu.transform.GetChild(0).GetComponent<MeshRenderer>();
        if (sp2 != null)
        {
            sp2.sortingOrder = 4;
        }

        // Gameplay is hidden while the continue choice is shown; HideCountdown turns it back on.
        Gameplay.SetActive(false);
        CountdownMenu.SetActive(true);
        Opacity.SetActive(true);

        if (PlayerPrefs.GetInt("SelectedBackground") == 0)
        {
            ParteCasteloOpacidade.SetActive(true);
            ParteCasteloOpacidadeCorrente.SetActive(true);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 1)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(true);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 5)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(true);
            IslandGameOver.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("SelectedBackground") == 6)
        {
            ParteCasteloOpacidade.SetActive(false);
            ParteCasteloOpacidadeCorrente.SetActive(false);
            ParteBarcoOpacidade.SetActive(false);
            DojoGameOver.SetActive(false);
            IslandGameOver.SetActive(true);
        }

        StoreMenu.SetActive(false);
        PauseMenu.SetActive(false);
        AllMoneyMenu.SetActive(true);
        // The pay button turns grey once the paid continue has been used or when the balance is
        // below the price. With a price of 50 and 30 diamonds it is grey even on the first death.
        payToContinueButton.gameObject.GetComponent<Image>().material = (GameManager.Instance.UsedContinuePay || PlayerPrefs.GetInt("TotalDiamonds") < GameManager.Instance.PayToContinuePrice) ? StoreController.instance.grayScaleMaterial : StoreController.instance.normalMaterial;
        countdownButton.gameObject.GetComponent<Image>().material = GameManager.Instance.UsedContinueVideo ? StoreController.instance.grayScaleMaterial : StoreController.instance.normalMaterial;

        // interactable depends only on UsedContinuePay, so a button greyed for lack of diamonds
        // can still be pressed. PayToContinue checks the balance again and does nothing when it is
        // short.
        payToContinueButton.interactable = !GameManager.Instance.UsedContinuePay;
        countdownButton.interactable = !GameManager.Instance.UsedContinueVideo;
    }

    /// <summary>
    /// Restores gameplay after a continue. It hides AllMoneyMenu and the overlays but leaves the
    /// raised sorting orders as ShowCountdown set them.
    /// </summary>
    public void HideCountdown()
    {
        CountdownMenu.SetActive(false);
        Opacity.SetActive(false);
        ParteCasteloOpacidade.SetActive(false);
        ParteCasteloOpacidadeCorrente.SetActive(false);
        ParteBarcoOpacidade.SetActive(false);
        DojoGameOver.SetActive(false);
        IslandGameOver.SetActive(false);
        Gameplay.SetActive(true);
        ScoreMenu.SetActive(true);
        AllMoneyMenu.SetActive(false);
    }

    #endregion

    #region Input
    public void StartGame()
    {
        Analytics.instance.LogScreen("Gameplay");
        EventController.instance.LogEvent("EnteredGameplay", 1);

        // Both name lookups index arrays on StoreController by the stored selection, so each
        // stored index must be within its array's range.
        Analytics.instance.LogEvent("Selected Character", StoreController.instance.characterNames[PlayerPrefs.GetInt("SelectedCharacter")], "Selected Character",1);

        Analytics.instance.LogEvent("Selected Background", StoreController.instance.backgroundNames[PlayerPrefs.GetInt("SelectedBackground")], "Selected Background", 1);

        var sp = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            // Drops characterTopo back under the gameplay view after ShowGameOver or ShowCountdown
            // raised it to 4.
            sp.sortingOrder = 0;
        }
        GameManager.Instance.StartGame();
        bonusDiamondsButton.gameObject.SetActive(true);
        // Turns the bonus and countdown buttons back on for the new run, after
        // DeactivateBonusDiamondsButton or ShowCountdown may have hidden or locked them.
        bonusDiamondsButton.interactable = true;
        countdownButton.interactable = true;

        Opacity.SetActive(false);
        ParteBarcoOpacidade.SetActive(false);
        ParteCasteloOpacidade.SetActive(false);
        ParteCasteloOpacidadeCorrente.SetActive(false);
        DojoGameOver.SetActive(false);
        IslandGameOver.SetActive(false);

        ThemeUnlocked.SetActive(false);

        HighscoreMenu.SetActive(false);
        // The tutorial hints and their head sprites are refreshed here, and the power bar is shown
        // or hidden, so each run shows the current selections.
        UpdateTutorial();
        UpdateTutorialHeads();
        CheckPowerBar();

        // Hides the record banner left over from the previous run.
        ShowNewRecord(false);

        GameManager.Instance.PlayCameraAnimation(true);

        AudioManager.instance.PlaySoundEffectString("ButtonPress");
        ScoreMenu.SetActive(true);
        MainMenu.SetActive(false);
        Gameplay.SetActive(true);
        HighscoreMenu.SetActive(false);
        Credits.SetActive(false);
        CreditsButton.SetActive(false);
        LeaderboardButton.SetActive(false);
        AllMoneyMenu.SetActive(false);
        // ShowCredits and ShowMainMenu set this back to true.
        StoreController.instance.character.enabled = false;
    }

    public void Pause()
    {
        // Only forwards to GameManager; this method does not switch any panels itself.
        GameManager.Instance.Pause();
    }

    public void Resume()
    {
        GameManager.Instance.Resume();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void Continue()
    {
        GameManager.Instance.State = GameState.WatchingVideo;
        // The score is rounded down to a multiple of 5 for analytics, so 23 becomes 23 - 3 = 20
        // and 4 becomes 0.
        int score = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
        Analytics.instance.LogEvent("Ads", "Continue", score.ToString(), 1);
        AdsController.instance.ShowUnityAds(true);
        // This silences the countdown tick sound while the ad plays; an ad that was not ready has
        // already put the countdown back. ShowCountdownUnpause clears the flag again.
        stopCountdown = GameManager.Instance.State == GameState.WatchingVideo;
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void Skip()
    {
        // Uses the same rounding down to a multiple of 5 as Continue before ending the run.
        int score = (GameManager.Instance.Score - GameManager.Instance.Score % 5);
        Analytics.instance.LogEvent("Ads", "Skip", score.ToString(), 1);
        GameManager.Instance.GameOver();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void MoreDiamonds()
    {
        // Passes false where Continue passes true.
        AdsController.instance.ShowUnityAds(false);
    }

    public void RightButton()
    {
        // Touches are ignored in every state other than InGame, so taps during the countdown,
        // pause or an ad change nothing. Both Update and any UI button wired here go through this
        // check.
        if (GameManager.Instance.State != GameState.InGame) return;
        QueueController.Instance.RightTouch();
    }

    public void LeftButton()
    {
        if (GameManager.Instance.State != GameState.InGame) return;
        QueueController.Instance.LeftTouch();
    }
    #endregion

    #region Other Methods
    public void OpenStoreGameOver()
    {
        GameManager.Instance.EnterStore();
        // The input queue is emptied before the store opens, so moves left from the ended run are
        // not replayed.
        QueueController.Instance.CleanQueue();
        StoreController.instance.EnterStore();
        LeaderboardButton.SetActive(true);
        Opacity.SetActive(false);
        ParteBarcoOpacidade.SetActive(false);
        ParteCasteloOpacidade.SetActive(false);
        ParteCasteloOpacidadeCorrente.SetActive(false);
        DojoGameOver.SetActive(false);
        IslandGameOver.SetActive(false);
        AllMoneyMenu.SetActive(true);

        var sp = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            sp.sortingOrder = 0;
        }

        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void UpdateTimer(int time)
    {
        // Compares with the text before it is overwritten, so the tick plays once per change of
        // the shown number. Calls with 3, 3, 3, 2 tick at most on the first 3 and then on the 2;
        // stopCountdown mutes them during an ad.
        if (time.ToString() != CountdownTimer.text && !stopCountdown)
            AudioManager.instance.PlaySoundEffect(SoundEffects.Countdown);

        CountdownTimer.text = time.ToString();
        CountdownTimerUnpause.text = time.ToString();
    }

    /// <summary>
    /// Swaps the plain diamond counter for the bonus one and removes the button, so the bonus can
    /// be claimed only once per game-over screen.
    /// </summary>
    public void DeactivateBonusDiamondsButton()
    {
        MoneyMenu.SetActive(false);
        MoneyBonusMenu.SetActive(true);
        bonusDiamondsButton.gameObject.SetActive(false);
    }

    public void UpdateHighscore()
    {
        // GetInt gives 0 when MaxScore has never been stored, so a new player sees "TOP" over 0.
        MaxScoreMesh.text = "TOP\n" + PlayerPrefs.GetInt("MaxScore");
    }

    public void UpdateMatchDiamonds(int diamonds)
    {
        // Both labels get the same value, so the plain and bonus panels agree whichever one is
        // showing.
        CoinsGameOver.text = diamonds.ToString();
        CoinsBonus.text = diamonds.ToString();
    }
    public void HideMatchBonusDiamonds()
    {
        MoneyBonusMenu.SetActive(false);
    }
    public void NewThemeUnlocked()
    {
        ThemeUnlocked.SetActive(true);
    }

    public void HideGamePlay()
    {
        Gameplay.SetActive(false);
    }

    public void ShowGamePlay()
    {
        Gameplay.SetActive(true);
    }

    public void ShowCountdownUnpause(bool show)
    {
        CountdownUnpause.SetActive(show);
        // Clears the ad mute whether the panel is being shown or hidden, so ticks play again after
        // the ad.
        stopCountdown = false;
    }

    public void WinDiamond()
    {
        winDiamond.Play();
        AudioManager.instance.PlaySoundEffect(SoundEffects.BonusDiamonds);
    }

    public void UpdateMusicButton()
    {
        // Reflects AudioListener.volume at the time of the call, so it must be called again after
        // the volume changes to keep the sprite in step.
        if (AudioListener.volume > 0)
        {
            musicButton.sprite = musicOn;
        }
        else
        {
            musicButton.sprite = musicOff;
        }
    }

    public void ShowTutorial(bool show)
    {
        if (show)
        {
            UpdateTutorial();
        }
        else
        {
            TutorialLeft.SetActive(false);
            TutorialRight.SetActive(false);
            opacityLeft.SetActive(false);
            opacityRight.SetActive(false);
        }
    }

    public void UpdateTutorial()
    {
        // -1 is returned when the key is absent, marking the first pass through the tutorial.
        int firstTutorial = PlayerPrefs.GetInt("FirstTutorial", -1);

        // Scores 0 and 2 show the right hint and score 1 the left hint. Any higher score hides all
        // four objects. On the first pass, score 0 turns on opacityLeft, score 1 opacityRight, and
        // score 2 opacityLeft again and stores FirstTutorial = 1.
        switch (GameManager.Instance.Score)
        {
            case 0:
                TutorialLeft.SetActive(false);
                TutorialRight.SetActive(true);
                // After FirstTutorial is stored, cases 0 to 2 no longer touch the opacity objects,
                // which keep their last state until the default case or ShowTutorial(false) turns
                // them off.
                if (firstTutorial < 0)
                {
                    opacityLeft.SetActive(true);
                    opacityRight.SetActive(false);
                }
                break;

            case 1:
                TutorialLeft.SetActive(true);
                TutorialRight.SetActive(false);
                if (firstTutorial < 0)
                {
                    opacityLeft.SetActive(false);
                    opacityRight.SetActive(true);
                }
                break;

            case 2:
                TutorialLeft.SetActive(false);
                TutorialRight.SetActive(true);
                if (firstTutorial < 0)
                {
                    opacityLeft.SetActive(true);
                    opacityRight.SetActive(false);
                    PlayerPrefs.SetInt("FirstTutorial", 1);
                }
                break;

            default:
                TutorialLeft.SetActive(false);
                TutorialRight.SetActive(false);
                opacityLeft.SetActive(false);
                opacityRight.SetActive(false);
                break;
        }
    }

    public void UpdateTutorialHeads()
    {
        int selectedBackground = PlayerPrefs.GetInt("SelectedBackground");
        int selectedCharacter = PlayerPrefs.GetInt("SelectedCharacter");

        // The left hint takes its head from the background and the right hint from the character.
        imgTutorialLeft.sprite = headEnemies[selectedBackground];
        imgTutorialRight.sprite = headCharacters[selectedCharacter];
    }
    public void ShowNewRecord(bool show)
    {
        NewRecord.SetActive(show);
    }

    public void ShowCredits(bool show)
    {
        Credits.SetActive(show);
        CameraManager.instance.ShowCredits(show);
        StoreController.instance.character.enabled = true;
        if (show)
        {
            // Cancels a ShowMainMenu still pending from a credits close less than a second
            // earlier, so the menu does not appear over the credits.
            CancelInvoke("ShowMainMenu");
            Analytics.instance.LogScreen("Credits");
            creditsButton.SetActive(false);
            creditsBackButton.SetActive(true);
            MainMenu.SetActive(false);
            GameManager.Instance.Credits();
        }
        else
        {
            Analytics.instance.LogScreen("Main Menu");
            creditsButton.SetActive(true);
            creditsBackButton.SetActive(false);
            // Invoke finds the method by its string name, so renaming ShowMainMenu would silently
            // stop the menu from coming back after the 1 second delay.
            Invoke("ShowMainMenu", 1f);
            GameManager.Instance.MainMenu();
        }

        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    /// <summary>
    /// Resets every panel to the main menu layout and sets characterTopo back to order 0. It then
    /// hands the state to GameManager and CameraManager and has StoreController check the current
    /// selections.
    /// </summary>
    public void ShowMainMenu()
    {
        MainMenu.SetActive(true);
        StoreMenu.SetActive(false);
        UpgradeMenu.SetActive(false);
        LeaderboardButton.SetActive(true);
        PauseMenu.SetActive(false);
        GameOverMenu.SetActive(false);
        CountdownMenu.SetActive(false);
        HighscoreMenu.SetActive(true);
        MoneyBonusMenu.SetActive(false);
        CreditsButton.SetActive(true);
        Opacity.SetActive(false);
        ScoreMenu.SetActive(false);
        ParteBarcoOpacidade.SetActive(false);
        ParteCasteloOpacidade.SetActive(false);
        ParteCasteloOpacidadeCorrente.SetActive(false);
        DojoGameOver.SetActive(false);
        IslandGameOver.SetActive(false);
        Store2Controller.instance.HidePowerInfo();
        AllMoneyMenu.SetActive(true);
        // Re-enables the store and upgrade buttons and gives them back normalMaterial, undoing any
        // grey state.
        StoreButton.interactable = UpgradeButton.interactable = true;
        StoreButton.GetComponent<Image>().material = UpgradeButton.GetComponent<Image>().material = normalMaterial;

        var sp = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            sp.sortingOrder = 0;
        }

        GameManager.Instance.MainMenu();
        CameraManager.instance.ShowCredits(false);
        StoreController.instance.character.enabled = true;
        StoreController.instance.VerifyPlayableCharacterAndBackground();
    }

    public void BlinkTimerImage()
    {
        // Sets only the alpha to 0 and keeps the current RGB, then BackTimerColorRed sets it back
        // to 1 after 0.1 seconds through a string-named Invoke.
        TimerFill.color = new Color(TimerFill.color.r, TimerFill.color.g, TimerFill.color.b, 0);
        Invoke("BackTimerColorRed", .1f);
    }
    public void BackTimerColorRed()
    {
        // Restores only the alpha and keeps whatever RGB TimerFill has at that moment.
        TimerFill.color = new Color(TimerFill.color.r, TimerFill.color.g, TimerFill.color.b, 1);
    }
    public void RunUnlockBackgroundAnimation()
    {
        UnlockBackgroundAnimation.SetTrigger("Unlock");
    }

    #region Store
    public void ChangeCharacter(bool next)
    {
        StoreController.instance.ChangeCharacter(next);
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }
    /// <summary>
    /// Routes to Store2Controller, the upgrade store, rather than StoreController.
    /// </summary>
    public void ChangeUpgrade(bool next)
    {
        Store2Controller.instance.ChangeCharacter(next);
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }
    public void ChangeBackground(bool next)
    {
        StoreController.instance.ChangeBackground(next);
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void EnterStore()
    {
        // StoreController prepares its state before the panels are switched, and
        // GameManager.EnterStore runs last, after the panels are set.
        StoreController.instance.EnterStore();
        GameManager.Instance.PlayCameraAnimation(true);

        AudioManager.instance.PlaySoundEffectString("ButtonPress");
        StoreMenu.SetActive(true);
        Store2Controller.instance.HidePowerInfo();
        UpgradeMenu.SetActive(false);
        MainMenu.SetActive(false);
        PauseMenu.SetActive(false);
        GameOverMenu.SetActive(false);
        CountdownMenu.SetActive(false);
        HighscoreMenu.SetActive(true);
        MoneyBonusMenu.SetActive(false);
        CreditsButton.SetActive(false);
        LeaderboardButton.SetActive(true);
        AllMoneyMenu.SetActive(true);

        var sp = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            sp.sortingOrder = 0;
        }
        GameManager.Instance.EnterStore();
    }

    public void EnterUpgradeStore()
    {
        // Same sequence as EnterStore, but it shows UpgradeMenu instead of StoreMenu and starts
        // Store2Controller.
        Store2Controller.instance.EnterStore();

        GameManager.Instance.PlayCameraAnimation(true);

        AudioManager.instance.PlaySoundEffectString("ButtonPress");
        UpgradeMenu.SetActive(true);
        StoreMenu.SetActive(false);
        MainMenu.SetActive(false);
        PauseMenu.SetActive(false);
        GameOverMenu.SetActive(false);
        CountdownMenu.SetActive(false);
        HighscoreMenu.SetActive(true);
        MoneyBonusMenu.SetActive(false);
        CreditsButton.SetActive(false);
        LeaderboardButton.SetActive(true);
        AllMoneyMenu.SetActive(true);

        var sp = StoreController.instance.characterTopo.GetComponent<SpriteRenderer>();
        if (sp != null)
        {
            sp.sortingOrder = 0;
        }

        GameManager.Instance.EnterStore();
    }

    public void ShowLeaderboard()
    {
        SocialController.instance.ShowLeaderboard();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void Play()
    {
        LeaderboardButton.SetActive(false);
        Store2Controller.instance.HidePowerInfo();
        StoreController.instance.Play();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
        // Checked after StoreController.Play, so the bar reflects the power levels stored at that
        // point.
        CheckPowerBar();
    }

    public void Retry()
    {
        // Restarts through the same StartGame path used from the menu, which resets the overlays,
        // tutorial and buttons.
        StartGame();
        AudioManager.instance.PlaySoundEffectString("ButtonPress");
    }

    public void SwitchAudio()
    {
        AudioManager.instance.SwitchAudio();
    }

    public void BuyCharacter()
    {
        StoreController.instance.BuyCharacter();
    }
    public void BuyUpgrade()
    {
        Store2Controller.instance.BuyCharacter();
    }

    public void AnimScoreText()
    {
        // Does nothing when the score text has no Animator.
        Animator anim = ScoreMesh.gameObject.GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("Anim");
        }
    }

    public Vector3 GetMoneyDiamondEndPos()
    {
        // Returns the RectTransform's world position, which SpawnLittleDiamond-style effects can
        // use as the end point.
        return LittleDiamondEnd.GetComponent<RectTransform>().position;
    }

    public Vector3 GetDiamondStart()
    {
        // Random.Range with floats includes both ends, so the offset is x from -30 to 0 and y from
        // -30 to -10, always left of or level with and below the anchor. For example, (-12, -25,
        // 0).
        Vector3 rangeDiamond = new Vector3(Random.Range(-30f, 0f), Random.Range(-30f, -10f), 0);
        return LittleDiamondStart.GetComponent<RectTransform>().position + rangeDiamond;
    }

    public IEnumerator SpawnLittleDiamond(int time, Transform pos)
    {
        // Each diamond waits 0.1 seconds per index, so index 3 appears after 0.3 seconds,
        // staggering the burst.
        yield return new WaitForSeconds(time * 0.1f);
        // The false argument places the new object relative to its parent's space, not at its
        // prefab world position.
        GameObject littleDiamond = Instantiate(LittleDiamondsPrefab, pos, false);
        RectTransform rectTransform = littleDiamond.GetComponent<RectTransform>();

        // Jitters the position by up to 15 units on x and y and forces z to 0.
        rectTransform.position = new Vector3(rectTransform.position.x + Random.Range(-15f, 15f), rectTransform.position.y + Random.Range(-15f, 15f), 0);
    }

    public void SpawnFeedbackDiamonds(int quantity)
    {
        // The count is capped at 10. A quantity of 25 spawns 10 diamonds over 0.0 to 0.9 seconds,
        // while 0 or a negative number spawns none. All are parented to this controller's
        // transform.
        if (quantity < 10)
        {
            for (int i = 0; i < quantity; i++)
            {
                StartCoroutine(SpawnLittleDiamond(i, transform));
            }
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                StartCoroutine(SpawnLittleDiamond(i, transform));
            }
        }
    }
    #endregion

    public void PayToContinue()
    {
        // When the balance is below the price, nothing happens: there is no deduction and no
        // continue.
        if (PlayerPrefs.GetInt("TotalDiamonds") >= GameManager.Instance.PayToContinuePrice)
        {
            // The balance is read again and written back minus the price, so a price of 50 on 120
            // diamonds leaves 70.
            PlayerPrefs.SetInt("TotalDiamonds", PlayerPrefs.GetInt("TotalDiamonds") - GameManager.Instance.PayToContinuePrice);
            EventController.instance.LogEvent("SpentDiamond", GameManager.Instance.PayToContinuePrice);
            GameManager.Instance.ContinueAfterPay();
        }
    }

    private void CheckPowerBar()
    {
        // The power bar shows only when either power has a level above zero.
        PowerSlider.gameObject.SetActive(PlayerPrefs.GetInt("IcePowerLevel", 0) > 0 || PlayerPrefs.GetInt("SheepPowerLevel", 0) > 0);
    }

    public void StartIcePower()
    {
        // TimerFill's sprite stays as IceBarFill until StopIcePower puts NormalBarFill back.
        TimerFill.sprite = IceBarFill;
    }

    public void StopIcePower()
    {
        TimerFill.sprite = NormalBarFill;
    }

    public void ShowDoubleDiamondsIcon(bool show)
    {
        DoubleDiamondsIcon.SetActive(show);
    }

    #endregion
}
