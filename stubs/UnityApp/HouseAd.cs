// Stand-in for the UnityApp house-ad plugin (UnityApp.HouseAd): records that it was started.
using UnityEngine;

namespace UnityApp.HouseAd
{
    public static class HouseAd
    {
        // Stand-in only: whether and how often Initialize ran, and on which object.
        public static bool initialized;
        public static int initCount;
        public static GameObject host;

        public static void Initialize(GameObject hostObject, bool debug)
        {
            initialized = true;
            initCount++;
            host = hostObject;
        }
    }
}
