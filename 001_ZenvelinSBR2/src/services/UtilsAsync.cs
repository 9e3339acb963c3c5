using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace Zenvelin.SBR2
{
	public static class UtilsAsync
	{
		/// <summary>
		/// Loads the scene and returns the first T in it (inactive objects included); null when the scene
		/// holds none or ct was cancelled before it finished loading.
		/// </summary>
		public static async Task<T> LoadScene<T>(string sceneName, LoadSceneMode mode, CancellationToken ct)
		{
			var operation = SceneManager.LoadSceneAsync(sceneName, mode);
			while (!operation.isDone)
			{
				if (ct.IsCancellationRequested)
					return default;
				await Task.Yield();
			}

			foreach (var root in SceneManager.GetSceneByName(sceneName).GetRootGameObjects())
			{
				var found = root.GetComponentInChildren<T>(true);
				if (found != null)
					return found;
			}
			return default;
		}
	}
}
