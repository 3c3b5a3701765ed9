/*
 * Static tuning for spawning. It schedules the score at which the next rock and the next spring
 * appear. It also maps the higher of the current score and the best "Default" score to a range, a
 * random scale and a random y. Awake seeds both schedules from score zero.
 */
using System;
using UnityEngine;

public class Difficulty : MonoBehaviour {
	
	static int baseRange= 8;
	static float minRange = 3.5f;
	static float maxRange = 6f;	

	public static int nextRockAtScore;
	public static int nextSpringAtScore;
	public static int powerupScore = 5;
	public static int candyPercentage = 20;

	void Awake () {
		IncreaseNextSpringScore (0);
		IncreaseNextRockScore (0);
	}

	public static void IncreaseNextSpringScore (int score) {
		// The int form of Random.Range excludes the max, so the next spring comes 30 to 39 points
		// after score.
		nextSpringAtScore = score + UnityEngine.Random.Range (30, 40);
	}

	public static void IncreaseNextRockScore (int score) {
		// The next rock comes 1 to 19 points after score.
		nextRockAtScore = score + UnityEngine.Random.Range (1, 20);
	}

	public static float GetRange () {
		// Takes the higher of the current and stored best score, so a returning player starts at
		// the band they reached before.
		int val = (ScoreManager.score > BestScore) ? ScoreManager.score : BestScore;
		
		if (val >= 260) {
			return 6.75f;
		}
		else if (val >= 150 && val < 260) {
			return 6.25f;
		}
		else if (val >= 75 && val < 150) {
			return 5.75f;
		}
		else if (val >= 25 && val < 75) {
			return 5.25f;
		}
		else {
			return 4.75f;
		}
	}

	static int BestScore { get { return Stats.GetBestScore ("Default"); } }

	/// <summary>
	/// Higher bands give smaller and more varied scales; e.g. a value of 100 picks 70..90, which
	/// returns 0.70 to 0.90.
	/// </summary>
	static float RandomScale (int score) {
		if (score >= 260) {
			return GetRandom (55, 80);
		} else if (score >= 150 && score < 260) {
			return GetRandom (60, 80);
		} else if (score >= 75 && score < 150) {
			return GetRandom (70, 90);
		} else if (score >= 25 && score < 75) {
			return GetRandom (80, 100);
		} else {
			return GetRandom (90, 100);
		}
	}

	static float GetRandom (int a, int b) {
		// Adds 1 so that b is included; GetRandom(90,100) yields 0.90 to 1.00.
		int randChoice = UnityEngine.Random.Range (a, b + 1);
		return randChoice/100f;
	}

	public static Vector3 GetScale () {
		int val = (ScoreManager.score > BestScore) ? ScoreManager.score : BestScore;
		float randScale = RandomScale (val);
		return new Vector3 (randScale, randScale, 1f);
	}

	public static float GetY () {
		float randY = GetRandom (29, 41);

		// GetRandom(29,41) gives 0.29 to 0.41, so y lies between -4.1 and -2.9.
		return -randY*10f;
	}
}
