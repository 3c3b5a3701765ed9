// Stand-in for the UnityApp store-ad plugin (UnityApp.StoreAd): the scripts only import the namespace.
namespace UnityApp.StoreAd
{
    // Placeholder so the namespace exists.
    public static class StoreAd
    {
    }
}
