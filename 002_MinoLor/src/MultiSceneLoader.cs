/*
 * Loads or unloads a list of scenes one after another inside a coroutine and exposes progress and
 * error state for callers to poll. The static helpers create a handle, start the coroutine on the
 * given MonoBehaviour and return the handle at once. The coroutine starts one scene operation,
 * waits for it to finish, then moves to the next scene. Progress counts finished scenes, not the
 * progress of the running operation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MinoLor
{
	/// <summary>
	/// Used to load multiple scenes asynchrously at the same time.
	/// Usage. var loader = LoadScenesAsync(yourMonoBehaviour, listOfScenes, additiveOrSingle);
	/// Check for IsError and ErrorMessage then check Progress and IsDone to see the status.
	/// </summary>
	public class MultiSceneLoader
	{
		public MonoBehaviour Owner;

		public bool IsDone { get { return isDone; } }
		protected bool isDone;

		public bool IsError { get { return isError; } }
		public bool isError;

		public float Progress { get { return progress; } }
		protected float progress;
		public string ErrorMessage;

		/// <summary>
		/// The coroutine runs on owner, so if owner is destroyed or its GameObject is deactivated,
		/// the coroutine stops and IsDone stays false.
		/// </summary>
		public static MultiSceneLoader LoadScenesAsync(MonoBehaviour owner, IList<string> sceneNames, LoadSceneMode mode)
		{
			var handle = new MultiSceneLoader();
			owner.StartCoroutine(handle.LoadScenesAsync(sceneNames, mode));
			return handle;
		}

		public IEnumerator LoadScenesAsync(IList<string> sceneNames, LoadSceneMode mode)
		{
			isDone = false;
			isError = false;
			ErrorMessage = null;
			progress = 0f;

			int scenesLoaded = 0;
			int scenesCount = sceneNames.Count;

			while (!isDone && scenesLoaded < scenesCount)
			{
				AsyncOperation loadLevelOperation = null;
				try
				{
					// An exception while starting a scene marks the handle as errored and done,
					// which ends both loops, so later scenes are not attempted.
					loadLevelOperation = SceneManager.LoadSceneAsync(sceneNames[scenesLoaded], mode);
				}
				catch (System.Exception e)
				{
					isError = true;
					ErrorMessage = e.Message;
					isDone = true;
					progress = 1f;
				}

				// Waits frame by frame; if no operation was returned, the scene is counted at once
				// without waiting.
				while (!isDone && loadLevelOperation != null && !loadLevelOperation.isDone)
				{
					yield return null;
				}

				scenesLoaded++;
				// Example: with 4 scenes, progress goes 0.25, 0.5, 0.75, 1. An empty list never
				// enters the loop, so there is no division by zero and the handle finishes at
				// once.
				progress = Mathf.Clamp01(scenesLoaded * (1f/scenesCount));

				loadLevelOperation = null;
			}
			
			isDone = true;
			progress = 1f;
		}

		public static MultiSceneLoader UnloadScenesAsync(MonoBehaviour owner, IList<string> sceneNames, UnloadSceneOptions options)
		{
			var handle = new MultiSceneLoader();
			owner.StartCoroutine(handle.UnloadScenesAsync(sceneNames, options));
			return handle;
		}

		/// <summary>
		/// Same sequence as loading, but each scene is unloaded with the given options.
		/// </summary>
		public IEnumerator UnloadScenesAsync(IList<string> sceneNames, UnloadSceneOptions options)
		{
			isDone = false;
			isError = false;
			ErrorMessage = null;
			progress = 0f;

			int scenesLoaded = 0;
			int scenesCount = sceneNames.Count;

			while (!isDone && scenesLoaded < scenesCount)
			{
				AsyncOperation loadLevelOperation = null;
				try
				{
					loadLevelOperation = SceneManager.UnloadSceneAsync(sceneNames[scenesLoaded], options);
				}
				catch (System.Exception e)
				{
					isError = true;
					ErrorMessage = e.Message;
					isDone = true;
					progress = 1f;
				}

				while (!isDone && loadLevelOperation != null && !loadLevelOperation.isDone)
				{
					yield return null;
				}

				scenesLoaded++;
				progress = Mathf.Clamp01(scenesLoaded * (1f / scenesCount));

				loadLevelOperation = null;
			}
			
			isDone = true;
			progress = 1f;
		}
	}
}
