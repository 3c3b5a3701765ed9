// Stand-in for Soomla's core storage (namespace Soomla): store values kept in UnityEngine.PlayerPrefs.
using UnityEngine;

namespace Soomla
{
    public static class KeyValueStorage
    {
        // Every key the store writes starts with this.
        public const string Prefix = "soomla.";

        public static int GetInt(string key)
        {
            return PlayerPrefs.GetInt(Prefix + key, 0);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(Prefix + key, value);
        }
    }
}
