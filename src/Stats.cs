/*
 * Keeps per-level play statistics in PlayerPrefs under keys made of the level name plus a stat
 * name, for example "Default" and "BestScore" give "DefaultBestScore". A per-level marker key
 * seeds all five stats with zero on first use. UpdateStats records a finished game, and Start
 * seeds the default level and fills the UI texts. The last game's score and stars are stored
 * separately under fixed keys.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class Stats : MonoBehaviour
{
    public const string Level_1="Default";
    public const string BestScore = "BestScore";
    public const string GamePlayed = "GamePlayed";
    public const string TotalScore = "TotalScore";
    public const string AverageScore = "AverageScore";
    public const string TimeSpent = "TimeSpent";
    public const string KEY_LAST_GAMEPLAY_SCORE = "keyLastGamePlayScore";
    public const string KEY_LAST_GAMEPLAY_STAR="keyLastGamePlayStar";
    /// <summary>
    /// The level name is appended, and the resulting key marks that level's stats as already
    /// seeded.
    /// </summary>
    const string key_firstTime = "Key_firstTime";
    public static Stats instance;
    public Text UIBestScore, UIGamePlayed, UITotalScore, UIAverageScore, UITimeSpent;
    void Awake()
    {
        // Keeps the first instance that awakes.
        instance = instance == null ? this : instance;
    }
    void Start()
    {
        ResetStatsIfNeeded(Level_1);
         
        // Only UIBestScore is checked, but ShowStats writes to all five Text fields.
        if (UIBestScore != null)
            ShowStats(Level_1);
    }
    static void ResetStatsIfNeeded(string level ="Default")
    {
        if (!PlayerPrefs.HasKey(key_firstTime+level))
        {
            ResetStats(level);
        }
    }
   void  ShowStats(string level ="Default")
    {
        UIBestScore.text = Get(GetKey(level,BestScore)).ToString();
        UIGamePlayed.text = Get(GetKey(level,GamePlayed)).ToString();
        UITotalScore.text= Get(GetKey(level, TotalScore)).ToString();
        UIAverageScore.text= Get(GetKey(level, AverageScore)).ToString();
        // Splits the stored seconds into minutes and seconds, for example 125 becomes "2m 5s".
        UITimeSpent.text = (Get(GetKey(level, TimeSpent)) / 60).ToString() +"m "+ (Get(GetKey(level, TimeSpent)) % 60).ToString()+"s";
    }
    public static void UpdateStats(int score,int star, float gameTime, string level = "Default")
    {
        // Seeding comes before any read so a new level starts from zeros; the best score is read
        // and saved before the other counters change.
        SaveLastGamePlayData(score, star);
        ResetStatsIfNeeded(level);
        Set(GetKey(level, BestScore), HighScore(score,level));
        Set(GetKey(level, GamePlayed), Get(GetKey(level, GamePlayed))+1);
        Set(GetKey(level, TotalScore), Get(GetKey(level, TotalScore))+score);
        // GamePlayed has already been incremented, so the average includes this game; integer
        // division truncates, for example a total of 250 over 3 games gives 83.
        Set(GetKey(level, AverageScore), Get(GetKey(level, TotalScore)) / Get(GetKey(level, GamePlayed)));
        // Game time is truncated to whole seconds before being added, so 12.9 adds 12.
        Set(GetKey(level, TimeSpent), Get(GetKey(level, TimeSpent))+(int)gameTime);
    }
    public static int Get(string key)
    {
        // PlayerPrefs.GetInt returns 0 for a key that is not stored.
        return PlayerPrefs.GetInt(key);
    }
    static void Set(string key,int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    static int HighScore(int score,string level)
    {
        // A tie returns the new score, which has the same value.
        if (Get(GetKey(level, BestScore)) > score)
            return Get(GetKey(level, BestScore));
        return score;
    }
    public static string GetKey(string level, string keyType)
    {
        // Only the five stat names in VerifyKeyType build a key; any other keyType yields null.
        if (VerifyKeyType(keyType))
            return level + keyType;
        else
            return null;
    }
    public static int NumberOfGamePlayed(string level="Default")
    {
        return Get(GetKey(level,Stats.GamePlayed));
    }
    public static int GetBestScore(string level="Default")
    {
        return Get(GetKey(level,Stats.BestScore));
    }
    public static int GetGamePlayed(string level = "Default")
    {
        return Get(GetKey(level, Stats.GamePlayed));
    }
    static bool  VerifyKeyType(string keyType)
    {
        switch (keyType)
        {
            case BestScore:
                return true;
            case GamePlayed:
                return true;
            case TotalScore:
                return true;
            case AverageScore:
                return true;
            case TimeSpent:
                return true;
            default:
                return false;
        }
        
    }
    static void ResetStats(string level)
    {
        // The marker is written first, and the five stats are then set to zero.
        Set(key_firstTime +level,1);
        Set(GetKey(level, BestScore), 0);
        Set(GetKey(level, GamePlayed), 0);
        Set(GetKey(level, TotalScore), 0);
        Set(GetKey(level, AverageScore), 0);
        Set(GetKey(level, TimeSpent), 0);

    }

    public static int GetLastGamePlayScore()
    {
        return PlayerPrefs.GetInt(KEY_LAST_GAMEPLAY_SCORE);
    }

    public static int GetLastGamePlayStar()
    {
        return PlayerPrefs.GetInt(KEY_LAST_GAMEPLAY_STAR);
    }

    public static void SaveLastGamePlayData(int score, int star)
    {
        // These keys carry no level name, so each game overwrites the previous one whatever its
        // level.
        PlayerPrefs.SetInt(KEY_LAST_GAMEPLAY_SCORE, score);
        PlayerPrefs.SetInt(KEY_LAST_GAMEPLAY_STAR, star);
    }
}
