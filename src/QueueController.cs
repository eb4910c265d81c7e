/*
 * Runs the line of characters the player sorts: each one is spawned at the first waypoint, kept in
 * a first-in-first-out queue, and moved one step along the path whenever a character is removed
 * from the front. RightTouch accepts the front character and LeftTouch rejects it; a monster
 * accepted or a normal character rejected starts the game-over countdown, and any other choice
 * scores. Either way the front is dequeued, the rest jump forward and SetupNewChar adds a
 * replacement at the back. Start must run before LoadInitialCharacters, because it builds the
 * Waypoints array that spawning relies on. _jumpTimer is shared by both touch handlers to space
 * out moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class QueueController : MonoBehaviour
{
    public static QueueController Instance;

    [Header("General")]
    public Queue<CharacterController> Characters;
    public float JumpInterval;
    public float MonsterChance;

    [Header("Character navigation")]
    public Transform WaypointContainer;
    public Transform[] Waypoints;
    public Transform[] AlowedWaypoints;
    public Transform[] DeniedWaypoints;
    /// <summary>
    /// Divides the waypoint count to set how many characters fit on the path at load time.
    /// </summary>
    public int WaypointStepSize;

    [Header("Scenario Backgrounds")]
    public Sprite[] ScenarioBackgrounds;

    [Header("Character Prefabs")]
    public GameObject[] CharacterPrefabs;
    public GameObject SheepPrefab;
    public GameObject DiamondChar;
    public RuntimeAnimatorController SheepController;

    [Header("Monster Prefabs")]
    public GameObject[] MonsterPrefabs;

    [Header("Sheep power")]
    public GameObject SmokePrefab;
    public Vector3 Offset;

    private GameObject _characterPrefab;
    private GameObject _monsterPrefab;
    public SpriteRenderer Renderer;

    private float timePlayed;
    private float _jumpTimer;
    private int charNumber = 0;

    // Use this for initialization
    void Start()
    {
        // Assigned before UpdateTheme, which writes the background sprite into this renderer.
        Renderer = GetComponent<SpriteRenderer>();

        Characters = new Queue<CharacterController>();
        Instance = this;

        UpdateTheme();

        // GetComponentsInChildren also returns the container itself, so it is removed; the rest
        // keep hierarchy order, which makes the first child the spawn point.
        List<Transform> waypointList = WaypointContainer.GetComponentsInChildren<Transform>().ToList();
        waypointList.Remove(WaypointContainer);
        Waypoints = waypointList.ToArray();
    }

    // Update is called once per frame
    void Update()
    {
        switch (GameManager.Instance.State)
        {
            case GameState.InGame:
                InGame();
                break;
        }


        // Counts every frame in every state, so after a pause the next touch is usually accepted
        // at once.
        _jumpTimer += Time.deltaTime;
    }

    private void InGame()
    {
        // timePlayed runs at a third of real time: 30 s in game adds 10, which WaitToGameOver
        // later adds to the stored total.
        timePlayed += Time.deltaTime / 3;
    }

    /// <summary>
    /// Spawns the replacement after a touch; unlike the load-time spawners it does not call
    /// JumpNext, because the touch handlers have already moved the queue.
    /// </summary>
    private CharacterController SetupNewChar()
    {
        charNumber += 1;

        CharacterController character = null;
        // Range with ints excludes the maximum, so rand is 0 to 99 and a monster appears with
        // currentChance percent odds, e.g. 25 gives rand 0 to 24.
        int rand = UnityEngine.Random.Range(0, 100);
        float currentChance = MonsterChance;

        // The slider holds currentTime in seconds (its max is maxTime), so this raises the monster
        // odds to 40 percent only in the last 0.2 s of the timer.
        if (Timer.instance.slider.value < 0.2)
        {
            currentChance = 40;
        }

        // While the sheep power is on, every new spawn is a sheep and the monster roll is ignored.
        if (PowerManager.Instance.SheepEnabled)
        {
            GameObject newObj = (GameObject)Instantiate(SheepPrefab, Waypoints[0].position, Quaternion.identity);
            // SendMessage needs a component with an Initialize method on the prefab; by default
            // Unity reports an error when nothing receives it.
            newObj.SendMessage("Initialize");
            character = newObj.GetComponent<CharacterController>();
        }
        else if (rand >= 0 && rand < currentChance)
        {
            GameObject newObj = (GameObject)Instantiate(_monsterPrefab, Waypoints[0].position, Quaternion.identity);
            newObj.SendMessage("Initialize");
            character = newObj.GetComponent<CharacterController>();
        }
        else
        {
            GameObject newObj = (GameObject)Instantiate(_characterPrefab, Waypoints[0].position, Quaternion.identity);
            newObj.SendMessage("Initialize");
            character = newObj.GetComponent<CharacterController>();
        }

        // Reseeds Unity's global generator from the level time scaled by a random factor in 0 to
        // 135, so every later Random call follows this new seed.
        UnityEngine.Random.InitState((int)(Time.timeSinceLevelLoad * UnityEngine.Random.Range(0f, 135f)));

        Characters.Enqueue(character);
        return character;
    }

    /// <summary>
    /// Load-time spawner started with delay i * 0.8 s; each spawn first pushes the existing
    /// characters forward so the earliest spawned end up nearest the front.
    /// </summary>
    private IEnumerator SetupInitialChar(int i, bool lastOne)
    {
        yield return new WaitForSeconds(i * 0.8f);

        // Spawns are skipped if the game left these states while waiting, e.g. after returning to
        // a menu.
        if (GameManager.Instance.State == GameState.LoadingQueue || GameManager.Instance.State == GameState.InGame || GameManager.Instance.State == GameState.Paused)
        {
            CharacterController character = null;
            int rand = UnityEngine.Random.Range(0, 100);
            float currentChance = MonsterChance;

            if (Timer.instance.slider.value < 0.2)
            {
                currentChance = 40;
            }

            if (rand >= 0 && rand < currentChance)
            {
                GameObject newObj = (GameObject)Instantiate(_monsterPrefab, Waypoints[0].position, Quaternion.identity);
                newObj.SendMessage("Initialize");
                character = newObj.GetComponent<CharacterController>();
            }
            else
            {
                GameObject newObj = (GameObject)Instantiate(_characterPrefab, Waypoints[0].position, Quaternion.identity);
                newObj.SendMessage("Initialize");
                character = newObj.GetComponent<CharacterController>();
            }
            foreach (CharacterController c in Characters)
            {
                c.JumpNext();
            }
            charNumber += 1;
            Characters.Enqueue(character);

            // QueueLoaded is only set by this flag, so it depends on the last index of the second
            // loop in LoadInitialCharacters being reached.
            if (lastOne)
            {
                GameManager.Instance.QueueLoaded = true;
            }

        }
    }

    /// <summary>
    /// Fixed tutorial order: spawns 0 and 2 are normal characters and 1 is a monster, so the
    /// player's first three decisions are accept, reject, accept.
    /// </summary>
    private IEnumerator SetUpTutorialCharacters(int num)
    {
        yield return new WaitForSeconds(num * 0.8f);

        if (GameManager.Instance.State == GameState.LoadingQueue || GameManager.Instance.State == GameState.InGame || GameManager.Instance.State == GameState.Paused)
        {
            CharacterController character = null;

            if (num == 0 || num == 2)
            {
                GameObject newObj = (GameObject)Instantiate(_characterPrefab, Waypoints[0].position, Quaternion.identity);
                newObj.SendMessage("Initialize");
                character = newObj.GetComponent<CharacterController>();
            }
            else
            {
                GameObject newObj = (GameObject)Instantiate(_monsterPrefab, Waypoints[0].position, Quaternion.identity);
                newObj.SendMessage("Initialize");
                character = newObj.GetComponent<CharacterController>();
            }
            foreach (CharacterController c in Characters)
            {
                c.JumpNext();
            }
            charNumber += 1;
            Characters.Enqueue(character);
        }
    }

    public void LoadInitialCharacters()
    {
        // Fills the path with Waypoints.Length / WaypointStepSize + 1 characters: with 20
        // waypoints and step 2, indices 0 to 10 give 11, the first three from the tutorial and
        // index 10 marking the last. If the quotient is below 3 the second loop does not run.
        charNumber = 0;
        for (int i = 0;i < 3;i++)
        {
            StartCoroutine(SetUpTutorialCharacters(i));
        }

        for (int i = 3;i < ((Waypoints.Length / WaypointStepSize) + 1);i++) {
                StartCoroutine(SetupInitialChar(i, i == ((Waypoints.Length / WaypointStepSize))));
        }
    }
    
    void OnTriggerEnter2D(Collider2D collider)
    {
    }

    public void RightTouch()
    {
        // A touch is ignored until more than JumpInterval seconds have passed since the last
        // accepted move, and outside InGame.
        if (_jumpTimer <= JumpInterval || GameManager.Instance.State != GameState.InGame)
            return;

        // Stored diamond interval; a diamond is won each time the score reaches a multiple of it.
        int diamondRate = PlayerPrefs.GetInt("DiamondRate");

        CharacterController c = Characters.Dequeue();

        // If the selected character is a monster the player loses
        if (c.IsMonster && !c.IsSheep)
        {
            // Rounds the score down to a multiple of 5 for analytics: 17 becomes 15.
            int roundScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
            Analytics.instance.LogEvent("Game Over", "Monster", roundScore.ToString(), 1);
            EventController.instance.LogEvent("Died", 1);
            StartCoroutine(WaitToGameOver());
        }
		else
		{
            // Increase power charge and the number of points
            PowerManager.Instance.IncreasePower();
            UIController.Instance.BlinkTimerImage();
            UIController.Instance.AnimScoreText();
            GameManager.Instance.Score += (1);

            // The first three correct moves step through the tutorial; from a score of 3 on it
            // stays hidden.
            if (GameManager.Instance.Score >= 3)
            {
                UIController.Instance.ShowTutorial(false);
            }
            else
            {
                UIController.Instance.UpdateTutorial();
            }

            if (GameManager.Instance.Score % diamondRate == 0)
            {
                UIController.Instance.WinDiamond();
            }
			
			Timer.instance.IncreaseTimer();
		}

        // Move all the characters to its next waypoint
        foreach (CharacterController c2 in Characters)
        {
            c2.JumpNext();
        }

        // Character changed status
        c.Allowed();

        SetupNewChar();
        _jumpTimer = 0f;
        AudioManager.instance.PlaySoundEffect(SoundEffects.Jump);
    }

    /// <summary>
    /// Mirror of RightTouch: rejecting a monster or sheep scores, rejecting a normal character
    /// starts game over.
    /// </summary>
    public void LeftTouch()
    {
        if (_jumpTimer <= JumpInterval || GameManager.Instance.State != GameState.InGame)
            return;

        int diamondRate = PlayerPrefs.GetInt("DiamondRate");

        CharacterController c = Characters.Dequeue();

        // If the selected character is a monster move pass it
        if (c.IsMonster || c.IsSheep)
        {
            // Increase power charge and the number of points
            PowerManager.Instance.IncreasePower();
            UIController.Instance.BlinkTimerImage();
            UIController.Instance.AnimScoreText();
            GameManager.Instance.Score += (1);

            if (GameManager.Instance.Score >= 3)
            {
                UIController.Instance.ShowTutorial(false);
            }
            else
            {
                UIController.Instance.UpdateTutorial();
            }

            if (GameManager.Instance.Score % diamondRate == 0)
            {
                UIController.Instance.WinDiamond();
            }

            Timer.instance.IncreaseTimer();

        }
		else // the player loses
		{
            int roundScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
            Analytics.instance.LogEvent("Game Over", "Character", roundScore.ToString(), 1);
            EventController.instance.LogEvent("Died", 1);
            StartCoroutine(WaitToGameOver());
        }

        // Move all the characters to its next waypoint
        foreach (CharacterController c2 in Characters)
        {
            c2.JumpNext();
        }

        // Character changed status
        c.Denied();

        SetupNewChar();
        _jumpTimer = 0f;
        StoreController.instance.Squirt();

        // Background index picks the fall sound; an index outside 0 to 6 plays none.
        switch (PlayerPrefs.GetInt("SelectedBackground"))
        {
            case 0:
                AudioManager.instance.PlaySoundEffect(SoundEffects.FallWater);
                break;
            case 1:
                AudioManager.instance.PlaySoundEffect(SoundEffects.FallWater);
                break;
            case 2:
                AudioManager.instance.PlaySoundEffect(SoundEffects.FallGarbage);
                break;
            case 3:
                AudioManager.instance.PlaySoundEffect(SoundEffects.FallWater);
                break;
            case 4:
                AudioManager.instance.PlaySoundEffect(SoundEffects.FallSpace);
                break;
            case 5:
                AudioManager.instance.PlaySoundEffect(SoundEffects.FallWater);
                break;
            case 6:
                AudioManager.instance.PlaySoundEffect(SoundEffects.FallWater);
                break;
        }
    }

    /// <summary>
    /// Waits 1.5 s so the fall or jump can be seen before the countdown. The time played since the
    /// last death is added to the stored total.
    /// </summary>
    private IEnumerator WaitToGameOver()
    {
        GameManager.Instance.BeforeStartCountDown();
        yield return new WaitForSeconds(1.5f);
        PlayerPrefs.SetFloat("TimePlayed", PlayerPrefs.GetFloat("TimePlayed") + timePlayed);
        timePlayed = 0;
        GameManager.Instance.StartCountdown();
    }

    public void UpdateTheme()
    {
        if (!PlayerPrefs.HasKey("SelectedCharacter"))
            PlayerPrefs.SetInt("SelectedCharacter", 0);

        if (!PlayerPrefs.HasKey("SelectedBackground"))
            PlayerPrefs.SetInt("SelectedBackground", 0);

        _characterPrefab = CharacterPrefabs[PlayerPrefs.GetInt("SelectedCharacter")];
        // Monsters and the scenario background share the SelectedBackground index, so
        // MonsterPrefabs and ScenarioBackgrounds need matching order and length.
        _monsterPrefab = MonsterPrefabs[PlayerPrefs.GetInt("SelectedBackground")];
        Renderer.sprite = ScenarioBackgrounds[PlayerPrefs.GetInt("SelectedBackground")];
    }

    /// <summary>
    /// Destroys every queued character and replaces the queue with an empty one before a new round.
    /// </summary>
    public void CleanQueue()
    {
        // Ends the pending spawns of the round before, so none lands in the next round.
        StopAllCoroutines();
        foreach (CharacterController c in Characters)
        {
            Destroy(c.gameObject);
        }
        Characters = new Queue<CharacterController>();
    }

    /// <summary>
    /// Shows smoke at each queued character, then swaps them to sheep after 0.5 s so the change
    /// happens under the smoke.
    /// </summary>
    public void TransformCharactersInSheeps()
    {
        foreach(CharacterController c in Characters)        
        {
            Instantiate(SmokePrefab, c.transform.position + Offset, Quaternion.identity);
        }
        // call second method
        Invoke("TransformSpritesInSheeps", .5f);
    } // method TransformCharactersInSheeps ends

    private void TransformSpritesInSheeps()
    {
        // Acts on whoever is queued when it runs, including characters spawned during the 0.5 s
        // delay.
        foreach (CharacterController c in Characters)
        {
            // Sets IsSheep as well as the sheep animation, which makes both touch handlers treat
            // the character as safe.
            c.GetComponent<Animator>().runtimeAnimatorController = SheepController;
            c.IsSheep = true;
        }
    }
}
