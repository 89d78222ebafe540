// Stand-in for UnityEngine.Application, Screen and SystemInfo: values from the host's settings, a fixed screen, a LAN connection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The settings file's values, as the host read them (not Unity API).</summary>
        public static readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

        static string Setting(string key, string fallback) { return Settings.TryGetValue(key, out var v) ? v : fallback; }

        public static string persistentDataPath { get { return Setting("persistentDataPath", System.IO.Path.GetTempPath()); } }
        public static RuntimePlatform platform { get { return Enum.Parse<RuntimePlatform>(Setting("platform", "Android")); } }
        public static string productName { get { return Setting("productName", "Game"); } }
        /// <summary>
        /// Settable and fixed here; read-only in Unity, where it reflects the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Does nothing here; in Unity it closes the player.
        /// </summary>
        public static void Quit() { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable fields here; Unity's are read-only and give the real screen size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        static readonly string generated = Guid.NewGuid().ToString("N");

        /// <summary>The settings' "deviceId", else an id made for this run.</summary>
        public static string deviceUniqueIdentifier { get { return Application.Settings.TryGetValue("deviceId", out var v) ? v : generated; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
