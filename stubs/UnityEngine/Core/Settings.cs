// Engine stand-in: Screen size and quality level as plain settings the host's part may set.
namespace UnityEngine
{
    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static partial class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }
}
