using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The settings dialog; its tabs each show one content.
    /// </summary>
    public class UiSettings : UiPanel
    {
        /// <summary>
        /// The content of each tab, by tab index.
        /// </summary>
        public GameObject[] TabContents = new GameObject[0];

        public int CurrentTab { get; protected set; }

        public void ShowTabAndContent(int tabId)
        {
            CurrentTab = tabId;
            for (int i = 0; i < TabContents.Length; i++)
            {
                TabContents[i].SetActive(i == tabId);
            }
        }
    }
}
