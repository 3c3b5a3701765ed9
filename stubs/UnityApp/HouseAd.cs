// Stand-in for the UnityApp house-ad plugin (UnityApp.HouseAd): records that it was started.
using UnityEngine;

namespace UnityApp.HouseAd
{
    public static class HouseAd
    {
        // Stand-in only: whether Initialize ran.
        public static bool initialized;

        public static void Initialize(GameObject hostObject, bool debug)
        {
            initialized = true;
        }
    }
}
