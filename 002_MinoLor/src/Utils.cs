using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MinoLor
{
    public static class Utils
    {
        /// <summary>
        /// The component T of the first active object with the tag; default when there is none.
        /// </summary>
        public static T FindObjectWithTag<T>(string tag)
        {
            var go = GameObject.FindGameObjectWithTag(tag);
            return go != null ? go.GetComponent<T>() : default;
        }

        /// <summary>
        /// The first T in any loaded scene, inactive objects included; default when there is none.
        /// </summary>
        public static T FindObjectInAllLoadedScenes<T>()
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var found = FindObjectsInScenes<T>(true, SceneManager.GetSceneAt(i));
                if (found.Count > 0)
                    return found[0];
            }
            return default;
        }

        /// <summary>
        /// Every T under the root objects of the scene.
        /// </summary>
        public static List<T> FindObjectsInScenes<T>(bool includeInactive, Scene scene)
        {
            var found = new List<T>();
            foreach (var root in scene.GetRootGameObjects())
                found.AddRange(root.GetComponentsInChildren<T>(includeInactive));
            return found;
        }

        /// <summary>
        /// The scripts on the object that implement T.
        /// </summary>
        public static void GetScriptsWithInterface<T>(out List<T> output, GameObject gameObject)
        {
            output = new List<T>();
            foreach (var script in gameObject.GetComponents<MonoBehaviour>())
            {
                if (script is T t)
                    output.Add(t);
            }
        }
    }
}
