// Stand-in for Unity's SceneManager: scenes are built by the code the host registered for them.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync (string sceneName)
		{
			return Engine.BeginLoad (sceneName);
		}
	}
}
