/*
 * Drives the round's countdown bar: currentTime drains every frame, correct choices refill it up
 * to maxTime, and reaching zero logs a timer game over and starts the countdown. Drain per frame
 * is deltaTime plus difficulty, so difficulty works per frame, not per second. Every interval
 * seconds difficulty rises by decreaseRate up to 0.11 and filter falls to minFilter. ClearTimer
 * resets both values for a new round.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

    public static Timer instance;

    [Header("Settings")]
    public Slider slider;
    public float maxTime, filter;
    [HideInInspector]
    public float difficulty;    // control increasing of the difficulty
    [HideInInspector]
	public float currentTime;

	public bool isOn;
	public RectTransform normalRect;
	public RectTransform fillRect;

	private float maxDifficulty = 0.11f;

	private float totalTime;
	public float interval, IncreaseRate, decreaseRate, minFilter;

	void Start () {

        // Only the first Timer to start becomes instance; later ones never replace it.
        if(instance == null)
        {
            instance = this;
        }

        currentTime = maxTime;

		slider.maxValue = maxTime;
		slider.minValue = 0;

        // Initial difficulty
        difficulty = 0.01f;

		Debug.Log("WIDTH: " + normalRect.rect.width);

		// Sizes the fill to the width of the normal bar once at start.
		fillRect.sizeDelta = new Vector2(normalRect.rect.width, fillRect.sizeDelta.y);
	}

	public void ClearTimer()
	{
		Debug.Log("Clear Timer");
		currentTime = maxTime;
		slider.value = maxTime;
		slider.maxValue = maxTime;
		slider.minValue = 0;

        // Initial difficulty
        difficulty = 0.01f;

        // Initial filter
        filter = 1f;
	}

	public void StartTimer () {

        isOn = true;
        ClearTimer();
		Debug.Log("ANCHOR: " + normalRect.anchoredPosition);
    }

    public void ContinueTimer()
    {
        isOn = true;
    }

	/// <summary>
	/// Resumes with half of maxTime and lowers difficulty by 0.01, never below 0.01, e.g. 0.05
	/// becomes 0.04.
	/// </summary>
	public void StartTimerHalf()
	{
		isOn = true;
		currentTime = maxTime / 2f;
        slider.maxValue = maxTime;
        slider.minValue = 0;
		slider.value = currentTime;

        // Set timer difficulty
        difficulty = Mathf.Max(0.01f, difficulty - 0.01f);

        // Overrides the isOn set above, leaving the timer stopped while the game is in the Unpause
        // state.
        if (GameManager.Instance.State == GameState.Unpause)
        {
            isOn = false;
        }
		else
		{
			isOn = true;
		}
	}

	public void StopTimer()
	{
		isOn = false;
	}

    public void IncreaseTimer()
    {
        // Adds a fixed IncreaseRate per correct choice; the result never exceeds maxTime.
        currentTime += IncreaseRate;
        if (currentTime > maxTime)
            currentTime = maxTime;
    }

    public void DecreaseTimer(float timeToDecrease)
    {
        currentTime -= timeToDecrease;
        if (currentTime < 0)
            currentTime = 0;
    }

	// Update is called once per frame
	void Update () {
		if (isOn)
		{
            if (PowerManager.Instance.IceEnabled)
            {
                // The ice power divides the whole drain by a factor chosen by the stored power
                // level, e.g. a factor of 2 halves it.
                currentTime -= (Time.deltaTime + difficulty) / PowerManager.Instance.FreezeFactor[PlayerPrefs.GetInt("IcePowerLevel")];
            }
            else
            {
                // At 60 fps with difficulty 0.01 this removes 0.6 s per second on top of real
                // time.
                currentTime -= Time.deltaTime + difficulty;
            }

            if (currentTime <= 0)
			{
				currentTime = 0;
                int roundScore = GameManager.Instance.Score - (GameManager.Instance.Score % 5);
                Analytics.instance.LogEvent("Game Over", "Timer", roundScore.ToString(), 1);
                GameManager.Instance.BeforeStartCountDown();
                GameManager.Instance.StartCountdown();
            }

            // Update difficulty over time
            if (totalTime > interval)
            {
                filter = Mathf.Max(filter - decreaseRate, minFilter);
                difficulty = Mathf.Min(maxDifficulty, difficulty + decreaseRate);
				totalTime = 0f;
				Debug.Log("Difficulty: " + difficulty);
            }

			slider.value = currentTime;

            totalTime += Time.deltaTime;
        }
	}
}
