/*
 * Reads and writes integers in PlayerPrefs by key; a missing key reads 0.
 */
using UnityEngine;

namespace Unity.Lang
{
    public static class Utils
    {
        public static int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }
    }
}
