/*
 * Submits scores to the Unity Social API leaderboard only when the local user is authenticated.
 * Both overloads ignore the result of the success callback.
 */
using UnityEngine;

public class LeaderboardService : MonoBehaviour {

	public const string LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER";

	public LeaderboardService() {
	}

	public static void ReportScore(int score, string leaderboardID) {
		if (Social.localUser.authenticated) {
			Social.ReportScore( score, leaderboardID, ( bool success ) => {
			});
		}
	}

	public static void ReportScore () {
		if (Social.localUser.authenticated) {
			Social.ReportScore( ScoreManager.score, LEADERBOARD_ID, ( bool success ) => {
			});
		}
	}
}
