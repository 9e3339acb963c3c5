// Engine stand-in: SystemInfo, describing the machine the stand-in runs on.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static partial class SystemInfo
    {
        public static string deviceModel => "PC (" + RuntimeInformation.OSArchitecture + ")";
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }
}
