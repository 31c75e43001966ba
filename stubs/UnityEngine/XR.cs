// Stand-in for the game engine's XR packages: a plain headset that records what it was told.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled;
        public static string loadedDeviceName { get; internal set; } = "";
        public static void LoadDeviceByName(string deviceName) => loadedDeviceName = deviceName;
    }
}

namespace UnityEngine.XR.Management
{
    public class XRGeneralSettings
    {
        public static XRGeneralSettings Instance { get; } = new XRGeneralSettings();
        public XRManagerSettings Manager { get; } = new XRManagerSettings();
    }

    public class XRManagerSettings
    {
        public bool subsystemsRunning { get; internal set; }
        public void StartSubsystems() => subsystemsRunning = true;
        public void StopSubsystems() => subsystemsRunning = false;
    }
}

// Named by the scripts; scenes are not loaded here.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
