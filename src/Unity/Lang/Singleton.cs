using UnityEngine;

namespace Unity.Lang
{
    /// <summary>
    /// The T in the scene, or a new one on its own GameObject that outlives scene loads.
    /// </summary>
    public static class Singleton<T> where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<T>();
                }

                if (instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    Object.DontDestroyOnLoad(obj);
                    instance = obj.AddComponent<T>();
                }

                return instance;
            }
        }
    }
}
