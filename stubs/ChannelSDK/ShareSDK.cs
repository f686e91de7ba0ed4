// Stand-in for the share SDK's Unity namespace cn.sharesdk.unity3d: src/ only imports it
// (MaoXianControl.cs) and uses nothing from it, so it holds one internal marker type.
namespace cn.sharesdk.unity3d
{
    internal static class ShareSDKNamespace
    {
    }
}
