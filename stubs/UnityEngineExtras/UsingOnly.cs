// Stand-ins for Unity packages that src/ only names in a `using`: Unity Ads, Android permissions,
// ProceduralImage. One memberless type each.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
    }
}

namespace UnityEngine.Android
{
    public struct Permission
    {
    }
}

namespace UnityEngine.UI.ProceduralImage
{
    public class ProceduralImage
    {
    }
}
