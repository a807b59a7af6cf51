// Stand-in for UnityEngine.SceneManagement.SceneManager: there are no scene files, so a scene load is
// only logged.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Debug.Log("SceneManager.LoadScene: " + sceneBuildIndex);
		}
	}
}
