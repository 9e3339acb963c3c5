/*
 * Builds three nested layout groups, each with a LayoutElement. It checks that LayoutAutoDisabler
 * on the root switches off the groups chosen by ChildInclusionMode once WaitFrames have passed,
 * then turns everything back on when it is disabled.
 */
using System.Linq;
using MinoLor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LayoutAutoDisablerTests : EngineTest
    {
        /// <summary>
        /// Empty subclass because LayoutGroup is abstract.
        /// </summary>
        class Group : LayoutGroup { }

        [Theory]
        [InlineData(LayoutAutoDisabler.ChildInclusionMode.None, "Root")]
        [InlineData(LayoutAutoDisabler.ChildInclusionMode.DirectChildren, "Child")]
        [InlineData(LayoutAutoDisabler.ChildInclusionMode.AllChildren, "Root,Child,GrandChild")]
        public void DisablesTheChosenLayoutsAfterWaitFramesAndRestoresOnDisable(LayoutAutoDisabler.ChildInclusionMode mode, string disabled)
        {
            var root = Make<Group>("Root");
            var child = Make<Group>("Child", root.transform);
            var grandChild = Make<Group>("GrandChild", child.transform);
            var all = new[] { root, child, grandChild };
            var elements = all.Select(g => g.gameObject.AddComponent<LayoutElement>()).ToArray();
            var disabler = root.gameObject.AddComponent<LayoutAutoDisabler>();
            disabler.WaitFrames = 2;
            disabler.IncludeChildren = mode;

            // With WaitFrames = 2 nothing is off after two frames; the third frame disables the
            // chosen groups and their LayoutElements, matched by name against the comma-separated
            // expected list.
            EngineLoop.Frames(2, 0.02f);
            Assert.All(all, g => Assert.True(g.enabled));
            EngineLoop.Frame(0.02f);
            for (int i = 0; i < all.Length; i++)
            {
                bool off = disabled.Split(',').Contains(all[i].name);
                Assert.Equal(!off, all[i].enabled);
                Assert.Equal(!off, elements[i].enabled);
            }

            // Disabling the component restores every group and element at once, with no extra
            // frame.
            disabler.enabled = false;
            Assert.All(all, g => Assert.True(g.enabled));
            Assert.All(elements, e => Assert.True(e.enabled));
        }
    }
}
