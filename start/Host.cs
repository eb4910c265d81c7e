// The program's start, in place of the Unity player: it loads the Splash scene and turns each typed
// command into one frame of the engine stand-in. Commands: tap left|right, click NAME, back,
// wait SECONDS, look.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	public static void Main (string[] args)
	{
		Launch ("PlayerPrefs.txt");
		string line;
		while (!Engine.Quitting && (line = Console.ReadLine ()) != null)
			Run (line);
	}

	/// <summary>
	/// A new launch of the game, with the player's progress in prefsFile.
	/// </summary>
	public static void Launch (string prefsFile, int seed = 1)
	{
		Engine.Boot (prefsFile, seed);
		Scenes.Register ();
		Engine.LoadScene ("Splash");
	}

	public static void Run (string command)
	{
		string[] words = command.Trim ().Split (' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words [0] : "";
		string argument = words.Length > 1 ? words [1].Trim () : "";
		if (verb == "tap" && (argument == "left" || argument == "right"))
			Tap (argument == "right");
		else if (verb == "click" && argument != "")
			Click (argument);
		else if (verb == "back")
			Back ();
		else if (verb == "wait" && float.TryParse (argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
			Wait (seconds);
		else if (verb == "look")
			Console.Write (Look ());
		else if (verb != "")
			Console.WriteLine ("Commands: tap left|right, click NAME, back, wait SECONDS, look");
	}

	/// <summary>
	/// A touch on that half of the screen, away from the buttons.
	/// </summary>
	public static void Tap (bool right)
	{
		Input.touch = new Touch { phase = TouchPhase.Began, position = new Vector2 (Screen.width * (right ? 0.75f : 0.25f), Screen.height / 2f) };
		Engine.Frame ();
	}

	/// <summary>
	/// A finger on the button: its click happens only when it can be pressed.
	/// </summary>
	public static bool Click (string name)
	{
		Button button = null;
		foreach (GameObject go in Engine.Objects) {
			Button b = go.GetComponent<Button> ();
			if (go.name == name && b != null && Pressable (b)) {
				button = b;
				break;
			}
		}
		if (button == null)
			Console.WriteLine ("(" + name + " can't be pressed)");
		Input.touch = new Touch { phase = TouchPhase.Began, position = new Vector2 (Screen.width / 2f, Screen.height / 2f) };
		EventSystem.pointerOverUI = true;
		Engine.Frame (button == null ? null : (Action)button.onClick.Invoke);
		return button != null;
	}

	public static void Back ()
	{
		Input.back = true;
		Engine.Frame ();
	}

	public static void Wait (float seconds)
	{
		for (int i = 0; i < Math.Round (seconds / Engine.Step) && !Engine.Quitting; i++)
			Engine.Frame ();
	}

	public static GameObject Find (string name)
	{
		foreach (GameObject go in Engine.Objects)
			if (go.name == name)
				return go;
		return null;
	}

	/// <summary>
	/// Active in the hierarchy and interactable, under no CanvasGroup that is not interactable or
	/// lets touches through.
	/// </summary>
	static bool Pressable (Button button)
	{
		if (!button.enabled || !button.interactable || !button.gameObject.activeInHierarchy)
			return false;
		for (Transform t = button.transform; t != null; t = t.parent) {
			CanvasGroup group = t.GetComponent<CanvasGroup> ();
			if (group != null && (!group.interactable || !group.blocksRaycasts))
				return false;
		}
		return true;
	}

	/// <summary>
	/// The screen as text: each active object that shows something, indented by hierarchy.
	/// </summary>
	public static string Look ()
	{
		var text = new StringBuilder ();
		foreach (GameObject go in Engine.Objects)
			if (go.transform.parent == null)
				Describe (go, 0, text);
		return text.ToString ();
	}

	static void Describe (GameObject go, int depth, StringBuilder text)
	{
		CanvasGroup group = go.GetComponent<CanvasGroup> ();
		if (!go.activeSelf || group != null && group.alpha <= 0)
			return;
		var parts = new List<string> ();
		foreach (Component c in go.components) {
			if (c is Text t)
				parts.Add ("\"" + t.text.Replace ("\n", "\\n") + "\"");
			else if (c is TextMesh m)
				parts.Add ("\"" + m.text.Replace ("\n", "\\n") + "\"");
			else if (c is Image i && (i.sprite != null || i.material != null))
				parts.Add (((i.sprite != null ? "sprite " + i.sprite.name : "") + " " + (i.material != null ? i.material.name : "")).Trim ());
			else if (c is SpriteRenderer r && r.enabled && r.sprite != null)
				parts.Add ("sprite " + r.sprite.name + (r.material != null ? " " + r.material.name : ""));
			else if (c is Slider s)
				parts.Add ("slider " + s.value.ToString ("0.#", CultureInfo.InvariantCulture) + "/" + s.maxValue);
			else if (c is Button b)
				parts.Add (Pressable (b) ? "button" : "button (disabled)");
			else if (c is Animator a && a.runtimeAnimatorController != null)
				parts.Add ("animation " + a.runtimeAnimatorController.name);
		}
		if (parts.Count > 0)
			text.Append (' ', depth * 2).Append (go.name).Append (": ").AppendLine (string.Join (", ", parts));
		foreach (Transform child in go.transform.children)
			Describe (child.gameObject, depth + 1, text);
	}
}
