/*
 * Pools six platform objects and lays them out left to right. Each placement takes its y, scale
 * and x gap from Difficulty and advances lastPlatformX. Start fills the pool and places the first
 * row, and Platform calls RecyclePlatform when one reaches the boundary. The static id counter and
 * spring platform id are reset in Awake. SpringTaken broadcasts to every subscribed platform.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
    public static PlatformManager instance;
    public static System.Action OnSpringTaken;

    public GameObject platformPrefab;

    /// <summary>
    /// The x where the next platform goes; it only grows.
    /// </summary>
    float lastPlatformX;
    
    int numberOfPlatforms = 6;

    public static int platformCounter;

    List<GameObject> platformList = new List<GameObject>();

    /// <summary>
    /// The high start value keeps the id-minus-three test in Platform from matching early platforms
    /// before any spring is placed.
    /// </summary>
    public static int springEnabledPlatformId = 9999;

    void Awake()
    {
        // The first instance is kept as the static reference.
        instance = (instance == null) ? this : instance;
        springEnabledPlatformId = 9999;
        platformCounter = 0;
    }

    void Start()
    {
        ObjectPooler.CreateObjects(platformPrefab, transform, numberOfPlatforms, platformList);

        CreatePlatforms();
    }

    public void RecyclePlatform()
    {
        GameObject platform = ObjectPooler.GetObject(platformPrefab, transform, platformList);
       
        // The platform is placed at the current x, and only then is x advanced for the next one.
        platform.transform.position = new Vector3(lastPlatformX, Difficulty.GetY(), 0);
        lastPlatformX += Difficulty.GetRange();
        platform.transform.localScale = Difficulty.GetScale();

        if (GlobalData.isInTutorial)
        {
            // Tutorial platforms use one fixed scale in place of the Difficulty scale.
            platform.transform.localScale = MyVectors.V3_zero_point_nine;
        }

        platform.SetActive(true);
    }

    public void CreatePlatforms()
    {
        for (int i = 0; i < numberOfPlatforms; i++)
        {
            GameObject platform = ObjectPooler.GetObject(platformPrefab, transform, platformList);

            platform.transform.position = new Vector3(lastPlatformX, Difficulty.GetY(), 0);
            lastPlatformX += Difficulty.GetRange();
            platform.transform.localScale = Difficulty.GetScale();

            platform.SetActive(true);
        }
    }

    public static void SpringTaken()
    {
        OnSpringTaken?.Invoke();
    }
}
