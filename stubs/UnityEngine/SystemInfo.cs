// Stand-in for UnityEngine.SystemInfo (this machine's figures; no graphics device) and QualitySettings
// (a fixed table of levels).
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum NPOTSupport { None, Restricted, Full }

    public static partial class SystemInfo
    {
        public static string deviceModel => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        /// <summary>
        /// Only the architecture name here, such as X64; Unity gives the processor's model name.
        /// </summary>
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "Null Device";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 16384;
        public static NPOTSupport npotSupport => NPOTSupport.Full;
    }

    public static partial class QualitySettings
    {
        static int level = 2;
        static QualitySettings() { Engine.Resetting += () => { level = 2; vSyncCount = 0; }; }
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => level;
        public static int vSyncCount { get; set; }
    }
}
