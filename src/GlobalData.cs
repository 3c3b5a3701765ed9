/// <summary>
/// Game-wide state shared by the scripts. The fields are static, so they outlive scene loads.
/// </summary>
public static class GlobalData
{
    public static bool isInGamePlay;
    public static bool isInGameOver;
    public static bool isInTutorial;
    public static bool isInPause;
    public static bool isPlayerIdle;
    public static bool isToExpertRevive;
    public static bool isRevivalScene;
    public static bool disableMenuUI;
    public static bool isDeviceHighEnd;
    public static bool isPurchaseScenePlayPressed;
    public static bool isToResetTimeScale;
    public static int slowPlatformId;

    /// <summary>
    /// Price of each character card in "vc".
    /// </summary>
    public static int playerPrice = 100;

    /// <summary>
    /// Puts the run's state back to how a fresh start has it.
    /// </summary>
    public static void ResetData()
    {
        isInGamePlay = false;
        isInGameOver = false;
        isInTutorial = false;
        isInPause = false;
        isPlayerIdle = false;
        isToResetTimeScale = false;
        slowPlatformId = 0;
    }
}
