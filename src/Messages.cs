/// <summary>
/// The English text of each key the scripts show; Localize looks the keys up by field name.
/// just_managed_a_score holds the "100" that FBManager.Replace100 swaps for the score.
/// </summary>
public static class Messages
{
    public static string best_score = "BEST";
    public static string challenge = "Challenge";
    public static string currency = "Rubies";
    public static string download_this_amazing_game = "Download this amazing game!";
    public static string enjoying_the_game = "Enjoying the game? Please rate it!";
    public static string invite_your_friends = "Invite your friends";
    public static string just_managed_a_score = "I just managed a score of 100! Can you beat it?";
    public static string no = "NO";
    public static string ok = "OK";
    public static string oops = "OOPS!";
    public static string paused = "PAUSED";
    public static string rate = "RATE US";
    public static string resume = "RESUME";
    public static string resume_game = "Resume the game?";
    public static string score = "SCORE";
    public static string send_gift = "Send a gift";
    public static string share = "SHARE";
    public static string shared_title = "New score!";
    public static string there_was_a_problem_during_purchase = "There was a problem during purchase.";
    public static string wow_panda = "Wow! You are doing great!";
    public static string yes = "YES";
}
