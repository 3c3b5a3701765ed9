// Stand-in for the UnityApp house-ad plugin (UnityApp.HouseAd): nothing to show here.
using UnityEngine;

namespace UnityApp.HouseAd
{
    public static class HouseAd
    {
        public static void Initialize(GameObject hostObject, bool debug)
        {
        }
    }
}
