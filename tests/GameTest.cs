using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test launches the program as its start does and drives it through the console's commands;
/// it fails on any exception that the engine logged.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter log = new StringWriter ();
	protected string prefsFile;

	protected GameTest ()
	{
		Console.SetOut (log);
	}

	public void Dispose ()
	{
		Console.SetOut (console);
		if (prefsFile != null)
			File.Delete (prefsFile);
		Assert.Empty (Engine.Errors);
	}

	protected static GameManager Game => GameManager.Instance;
	protected static UIController Ui => UIController.Instance;
	protected static QueueController Queue => QueueController.Instance;
	protected static CharacterController Front => QueueController.Instance.Characters.Peek ();

	protected string Log => log.ToString ();

	/// <summary>
	/// Launches and waits for the main menu; prefs, when given, are set before the Game scene starts.
	/// </summary>
	protected void Menu (Action prefs = null, string file = null)
	{
		Host.Launch (file);
		prefs?.Invoke ();
		Host.Wait (2.5f);
	}

	protected static void Set (string key, int value) => PlayerPrefs.SetInt (key, value);

	protected static int Get (string key) => PlayerPrefs.GetInt (key);

	protected static bool Shown (string name) => Host.Find (name)?.activeInHierarchy == true;

	protected static void Click (string name) => Assert.True (Host.Click (name), name + " can't be pressed");

	protected static void Wait (float seconds) => Host.Wait (seconds);

	protected void StartRound (string button = "Play")
	{
		Click (button);
		Wait (1.5f);
		Assert.Equal (GameState.InGame, Game.State);
	}

	/// <summary>
	/// Taps the side that is right (or wrong) for the character at the front.
	/// </summary>
	protected static void Pick (bool correct = true)
	{
		bool left = Front.IsMonster || Front.IsSheep;
		Host.Tap (correct != left);
	}

	protected static void Score (int picks)
	{
		for (int i = 0; i < picks; i++)
			Pick ();
	}

	/// <summary>
	/// A wrong pick, then the continue countdown.
	/// </summary>
	protected static void Lose ()
	{
		Pick (false);
		Wait (0.6f);
		Assert.Equal (GameState.Countdown, Game.State);
	}

	protected static void Die (int picks)
	{
		Score (picks);
		Lose ();
		Click ("Skip");
		Assert.Equal (GameState.GameOver, Game.State);
	}

	protected static string Yesterday (int days = 1, int years = 0)
	{
		DateTime day = DateTime.Now.AddYears (-years).AddDays (-days);
		Set ("CurrentDay", day.DayOfYear);
		Set ("CurrentYear", day.Year);
		return day.ToString ();
	}
}
