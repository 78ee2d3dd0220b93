// Stand-in for the Audience Network (Facebook ads) native bridges; no members are called.
namespace AudienceNetwork
{
    public class NativeAdBridge
    {
    }

    public class NativeAdBridgeAndroid : NativeAdBridge
    {
    }
}
