// Stand-in for Unity's scene manager. A load takes effect at the end of the frame: the objects not kept
// by DontDestroyOnLoad are destroyed, and sceneLoaded lets the example build the new scene.
using System;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static string activeScene;
		static string nextScene;
		public static event Action<Scene> sceneLoaded;

		public static void LoadScene(string sceneName)
		{
			nextScene = sceneName;
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = activeScene };
		}

		internal static void Load()
		{
			if (nextScene == null)
			{
				return;
			}
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.transform.parent == null && !go.kept)
				{
					Object.Destroy(go);
				}
			}
			activeScene = nextScene;
			nextScene = null;
			sceneLoaded?.Invoke(GetActiveScene());
			Engine.Awaken();
		}
	}
}
