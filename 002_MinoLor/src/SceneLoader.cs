/*
 * Loads one scene asynchronously and shows an optional loading screen around the load.
 * LoadSceneAsync only checks the name against the build settings and records the request. The next
 * Update shows the screen and starts the coroutine, which marks Ending when the load is done.
 * Update then waits one more frame before hiding the screen and returning to Idle. Awake destroys
 * any other active SceneLoader components it finds, so one instance drives this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace MinoLor
{
	public class SceneLoader : MonoBehaviour 
	{
		public UnityEvent OnLevelLoadStarted;
		[SerializeField]
		protected GameObject LoadingScreen=null;

		protected enum State
		{
			Idle,
			Starting,
			Loading,
			Ending,
		}

		protected State _state = State.Idle;

		protected string _sceneToLoad;
		protected LoadSceneMode _sceneLoadMode;
		protected bool _waitedForOneFrameAfterEnd;
		protected bool _showLoadingScreen;

		void Awake()
		{
			var sceneLoaders = FindObjectsOfType<SceneLoader>();
			foreach(var loader in sceneLoaders)
			{
				if(loader != this)
				{
					Debug.LogError("SceneLoad should be added just once!");
					Destroy(loader);
				}
			}
		}
		
		/// <summary>
		/// A new request overwrites any pending fields and the state; a name that is not in the
		/// build is logged and ignored.
		/// </summary>
		public void LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single, bool showLoadingScreen=true)
		{
			if(isSceneInBuild(sceneName))
			{
				_sceneToLoad = sceneName;
				_sceneLoadMode = mode;
				_showLoadingScreen = showLoadingScreen;
				_state = State.Starting;
			}
			else
			{
				Debug.LogError("The scene '"+sceneName+"' is not found in the Build Settings.");
			}
		}

		void Update()
		{
			if(_state == State.Starting)
			{
				if(LoadingScreen != null && _showLoadingScreen)
				{
					LoadingScreen.SetActive(true);
				}

				_waitedForOneFrameAfterEnd = false;
				_state = State.Loading;
				StartCoroutine(LoadYourAsyncScene());
			}
			else if(_state == State.Loading)
			{
			}
			else if(_state == State.Ending)
			{
				// Ending spans two Updates: the first only sets the flag, and the second hides the
				// screen, even if showLoadingScreen was false, then returns to Idle.
				if(!_waitedForOneFrameAfterEnd)
				{
					_waitedForOneFrameAfterEnd = true;
				}
				else
				{
					if(LoadingScreen != null)
					{
						LoadingScreen.SetActive(false);
					}
					_state = State.Idle;
				}
			}
		}

		IEnumerator LoadYourAsyncScene()
		{
			AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(_sceneToLoad,_sceneLoadMode);

			// Wait until the asynchronous scene fully loads
			while (!asyncLoad.isDone)
			{
				yield return null;
			}
			
			_state = State.Ending;
		}

		/// <summary>
		/// Build settings hold paths, so the name is taken as the text between the last '/' and the
		/// last '.'. Example: Assets/Scenes/Level2.unity gives Level2. The comparison is
		/// case-sensitive.
		/// </summary>
		protected bool isSceneInBuild(string sceneName)
		{
			List<string> allSceneNames = new List<string>();
			for(int i=0; i<SceneManager.sceneCountInBuildSettings; i++)
			{
				string path = SceneUtility.GetScenePathByBuildIndex(i);
				int lastPathPart = path.LastIndexOf("/");
				allSceneNames.Add( path.Substring(lastPathPart+1, path.LastIndexOf(".")-lastPathPart-1) );
			}

			return allSceneNames.Contains(sceneName);
		}

		/// <summary>
		/// OnLevelLoadStarted fires before the name is checked, so it fires even when the scene is
		/// missing; level 3 requests the scene named Level3.
		/// </summary>
		public void LoadLevel(int level)
		{
			OnLevelLoadStarted.Invoke();
			LoadSceneAsync(string.Format("Level{0}", level));
		}
	}
}
