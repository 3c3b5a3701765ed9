using UnityEngine;

namespace GameToChillFor
{
    public class FBUI : MonoBehaviour
    {
        public static FBUI Instance;

        public GameObject fbBar;

        void Awake()
        {
            Instance = (Instance == null) ? this : Instance;
        }

        /// <summary>
        /// Facebook is started once per run of the app, not on every scene load.
        /// </summary>
        void Start()
        {
            if (!FBManager.fbInitCalled)
            {
                FBManager.fbInitCalled = true;
                FBManager.Instance.InitFB();
            }
        }
    }
}
