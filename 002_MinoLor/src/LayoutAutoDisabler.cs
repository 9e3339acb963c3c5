/*
 * Records the layout groups and layout elements that are currently enabled, taken from this
 * object, its direct children or its whole active hierarchy. Once a frame countdown run by Update
 * reaches zero, it switches them off. OnEnable starts this when RunAfterOnEnable is set, and
 * DisableLayoutAfter can restart it from other code. Update disables exactly the recorded
 * components, and OnDisable cancels any pending countdown and turns the same ones back on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MinoLor
{
    // Sometimes you want/need the layout system to process complex hierarchical layouts (fitter).
    // But later, when you want to save performance you just wanna disable the layout groups and elements.
    // This script does exactly that for you.
    public class LayoutAutoDisabler : MonoBehaviour
    {
        public bool RunAfterOnEnable = true;
        public int WaitFrames = 2;
        public ChildInclusionMode IncludeChildren;
        public enum ChildInclusionMode { None, DirectChildren, AllChildren }

        protected bool isRunning;
        protected int frameCounter;
        protected List<LayoutGroup> activeGroups;
        protected List<LayoutElement> activeElements;

        public void OnEnable()
        {
            if (RunAfterOnEnable)
            {
                DisableLayoutAfter(WaitFrames, true);
            }
        }

        public void OnDisable()
        {
            isRunning = false;
            frameCounter = 0;
            // Only components that were enabled when the lists were built are switched back on, so
            // ones already off beforehand stay off. Before any lists exist this does nothing.
            setEnabled(enabled: true, activeGroups, activeElements);
        }

        /// <summary>
        /// Passing false for updateActiveComponentLists keeps the lists from the previous call, so
        /// only the countdown is reset.
        /// </summary>
        public void DisableLayoutAfter(int frames, bool updateActiveComponentLists)
        {
            if (updateActiveComponentLists)
            {
                if (IncludeChildren == ChildInclusionMode.AllChildren)
                {
                    // GetComponentsInChildren also returns components on this object itself, and
                    // with false it skips inactive GameObjects.
                    activeGroups = GetComponentsInChildren<LayoutGroup>(false).Where((c) => c.enabled).ToList();
                    activeElements = GetComponentsInChildren<LayoutElement>(false).Where((c) => c.enabled).ToList();
                }
                else if (IncludeChildren == ChildInclusionMode.DirectChildren)
                {
                    activeGroups = new List<LayoutGroup>();
                    activeElements = new List<LayoutElement>();

                    LayoutGroup layoutGroup;
                    LayoutElement layoutElement;

                    // Only each child's first LayoutGroup and first LayoutElement are checked, and
                    // this object's own components are left out.
                    foreach (Transform child in transform)
                    {
                        layoutGroup = child.GetComponent<LayoutGroup>();
                        if (layoutGroup != null && layoutGroup.enabled)
                        {
                            activeGroups.Add(layoutGroup);
                        }

                        layoutElement = child.GetComponent<LayoutElement>();
                        if (layoutElement != null && layoutElement.enabled)
                        {
                            activeElements.Add(layoutElement);
                        }
                    }
                }
                else
                {
                    activeGroups = GetComponents<LayoutGroup>().Where((c) => c.enabled).ToList();
                    activeElements = GetComponents<LayoutElement>().Where((c) => c.enabled).ToList();
                }
            }

            isRunning = true;
            frameCounter = frames;
        }

        public void Update()
        {
            if (isRunning)
            {
                // The zero check runs before the decrement, so the disable happens on the Update
                // after the counter reaches zero. With frames 2, the counter goes from 2 to 1,
                // then from 1 to 0, and the third Update disables the components. Frames 0
                // disables on the first Update. A negative count never matches, so nothing is
                // disabled.
                if (frameCounter == 0)
                {
                    isRunning = false;
                    setEnabled(enabled: false, activeGroups, activeElements);
                }

                if (frameCounter > 0)
                {
                    frameCounter--;
                }
            }
        }

        protected void setEnabled(bool enabled, List<LayoutGroup> layoutGroups, List<LayoutElement> layoutElements)
        {
            if (layoutGroups != null)
            {
                foreach (var group in layoutGroups)
                {
                    group.enabled = enabled;
                }
            }

            if (layoutElements != null)
            {
                foreach (var element in layoutElements)
                {
                    element.enabled = enabled;
                }
            }
        }
    }
}
