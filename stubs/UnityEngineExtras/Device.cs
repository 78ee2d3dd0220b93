// Stand-in for UnityEngine.iOS.Device: the store review prompt is only logged.
namespace UnityEngine.iOS
{
    public static class Device
    {
        public static bool RequestStoreReview()
        {
            Debug.Log("Device: store review requested");
            return true;
        }
    }
}
