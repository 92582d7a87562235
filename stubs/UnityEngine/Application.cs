// Stand-in for UnityEngine.Application: data paths set by the host, the platform, and OpenURL (prints the address, opens nothing).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        /// <summary>
        /// Null until the host sets it, unlike Unity, which always returns a path.
        /// </summary>
        public static string streamingAssetsPath { get; internal set; }
        public static string persistentDataPath { get; internal set; }

        public static RuntimePlatform platform { get; internal set; } =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url) { EngineHost.Print("open: " + url); }
    }
}
