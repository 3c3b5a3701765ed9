/// <summary>
/// Which full-screen ad to show; NONE means no ad.
/// </summary>
public enum FullScreenAdType
{
    NONE,
    REVIVAL,
    INTERSTITIAL
}
