using UnityEngine;

/// <summary>
/// The level result: stars, time and score of the current run, the stored best per level (which
/// also opens the next level in LevelMenu) and the edition this build is.
/// </summary>
public static class Objective
{
	/// <summary>
	/// Stars a level holds; Star.numStars counts the ones still lying in the level, capped at
	/// this.
	/// </summary>
	const int STARS_PER_LEVEL = 3;

	static bool newHighscore = false;

	// Finishing time of the run that was stored, kept for the score screen. finishedStartTime is
	// the LevelLoader.startTime of that run, so a new load or a restart counts time again.
	static float finishTime = 0;
	static float finishedStartTime = -1;

	/// <summary>
	/// This build is the Lite edition (the rating link names the Lite edition).
	/// </summary>
	public static bool IsLiteVersion {
		get { return true; }
	}

	/// <summary>
	/// Not the HD (tablet) edition.
	/// </summary>
	public static bool IsHDVersion {
		get { return false; }
	}

	/// <summary>
	/// Whether the last stored result beat the stored best; a first result counts as one.
	/// </summary>
	public static bool NewHighscore {
		get { return newHighscore; }
	}

	/// <summary>
	/// Key of a level's result, e.g. theme 0 level 4 gives "level_0_4". A key only exists once the
	/// level has been finished.
	/// </summary>
	public static string GetLevelString(int theme, int level)
	{
		return "level_" + theme + "_" + level;
	}

	/// <summary>
	/// Stars picked up so far in this level, 0 to 3.
	/// </summary>
	public static int GetCurrentStars()
	{
		return Mathf.Clamp(STARS_PER_LEVEL - Star.numStars, 0, STARS_PER_LEVEL);
	}

	/// <summary>
	/// Seconds since the level finished loading; once the result of this run is stored it stays
	/// at the finishing time, so the score screen's time bonus is the one stored.
	/// </summary>
	public static float GetCurrentTime()
	{
		if(finishedStartTime == LevelLoader.startTime)
			return finishTime;
		return Time.time - LevelLoader.startTime;
	}

	/// <summary>
	/// Score as ScoreScreen counts it up: 1000 per star, 100 per flower left, and a time bonus
	/// falling from 2000 at 0 seconds to 0 at 60 seconds; shown and stored as a whole number.
	/// </summary>
	static int GetCurrentScore()
	{
		float score = 0f;
		score += GetCurrentStars() * 1000;
		score += AnchorPoint.numFlowers * 100;
		score += Mathf.Clamp01(1 - (GetCurrentTime() / 60f)) * 2000;
		return (int)score;
	}

	/// <summary>
	/// Called when the bug is eaten: freezes the time, keeps the best score of the current level
	/// under its key (which opens the next level) and sets NewHighscore.
	/// </summary>
	public static void StoreLevelResult()
	{
		finishTime = Time.time - LevelLoader.startTime;
		finishedStartTime = LevelLoader.startTime;

		string key = GetLevelString(LevelLoader.currentTheme, LevelLoader.currentLevel);
		int score = GetCurrentScore();

		newHighscore = !P31Prefs.HasKey(key) || score > P31Prefs.GetInt(key);
		if(newHighscore)
			P31Prefs.SetInt(key, score);
	}
}
