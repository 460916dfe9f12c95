// Stand-in for the ad service (UnityEngine.Advertisements): initialised and ready once the host
// has started the service; Show() only logs that an ad was shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool IsReady() { return isInitialized; }
        public static void Show() { Debug.Log("[ad] an ad was shown"); }
        public static void HostStart(bool started) { isInitialized = started; }
    }
}
