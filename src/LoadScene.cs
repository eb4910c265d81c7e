/*
 * Preloads the Game scene, holding activation until the splash screen ends and two more seconds
 * pass.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadScene : MonoBehaviour
{
	private AsyncOperation async;
	private string levelName = "Game";
	public int SecondsToLoad = 3;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (LoadGame ());
	}

	IEnumerator LoadGame ()
	{
		async = SceneManager.LoadSceneAsync (levelName);
		// While activation is held the load never completes, so the yield below waits until
		// ActivateScene runs.
		async.allowSceneActivation = false;

		yield return async;
	}

	// Update is called once per frame
	void Update ()
	{
		if (!Application.isShowingSplashScreen) {
			Invoke ("ActivateScene", 2);
		}
	}

	void ActivateScene ()
	{
		async.allowSceneActivation = true;
	}
}
