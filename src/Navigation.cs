/*
 * Loads the scene that a LEVEL value names; the first Navigation to wake becomes the shared
 * instance, and later ones leave it unchanged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Navigation : MonoBehaviour
{
    public static Navigation instance;

    public enum LEVEL
    {
        GAMEPLAY,
        FORTUNEWHEEL,
        LANGUAGE,
        MOREGAMES,
        PURCHASE,
        STATS
    };

    /// <summary>
    /// Scene names in the order of LEVEL.
    /// </summary>
    static readonly string[] sceneNames = { "GamePlay", "FortuneWheel", "Language", "MoreGames", "Purchase", "Stats" };

    void Awake()
    {
        instance = (instance == null) ? this : instance;
    }

    public void LoadLevel(LEVEL level)
    {
        // The cast indexes sceneNames, so its order and length must follow LEVEL. PURCHASE (4)
        // loads "Purchase".
        SceneManager.LoadScene(sceneNames[(int)level]);
    }
}
