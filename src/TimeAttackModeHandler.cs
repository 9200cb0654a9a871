/*
 * Runs time-attack levels in which the player covers a fixed distance and the score is the time
 * taken, with lower being better. GameLoop seeds the random generator, queues control points past
 * the finish, and drains the remaining distance by the line's movement each frame until it reaches
 * zero. Star ratings compare the score with multiples of a theoretical minimum time, which is
 * computed from the level's speed settings and cached per level. SetLevel must pick the level
 * before play, because the level property, the settings key and the leaderboard index all follow
 * levelIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class TimeAttackModeHandler : ModeHandler {
	public TimeAttackSettings[] levels;
	/// <summary>
	/// These are multipliers of the minimum time, from the best rating to the worst.
	/// </summary>
	public float[] performanceLimits = new float[]{1f, 1.2f, 1.5f};
	[SerializeField] string musicTrack;

	int levelIndex;
	/// <summary>
	/// Holds one cached minimum time per level, where 0 means not yet computed.
	/// </summary>
	float[] minimumTimes;

	public ClampedValue distance{get; private set;}
	public TimeAttackSettings level {
		get {
			return GetLevel(levelIndex);
		}
	}

	/// <summary>
	/// Returns null past the last level.
	/// </summary>
	public TimeAttackSettings nextLevel {
		get {
			return GetLevel(levelIndex + 1);
		}
	}

	protected override void Awake () {
		base.Awake ();
		minimumTimes = new float[levels.Length];
		distance = new ClampedValue();
		// Sorting ascending is needed because GetPerformance takes the first limit the score fits
		// under as the best reached.
		System.Array.Sort(performanceLimits);
	}

	protected override void OnGameStart ()
	{
		Singleton<GameManager>.Instance.speed.Setup(level.speed);
		// The remaining distance starts full and is clamped between 0 and the level's distance.
		distance.Setup(level.distance, 0f, level.distance);
		AudioController.PlayMusic(musicTrack);
	}

	protected override IEnumerator GameLoop ()
	{
		// A seed of -1 falls back to the level index, so each level's random layout repeats from
		// play to play.
		Random.seed = levels[levelIndex].seed == -1 ? levelIndex : levels[levelIndex].seed;

		ControlPoint controlPoint = null;
		// Keeps queuing until a control point lies more than one unit past the level distance, so
		// the track reaches the finish.
		do {
			controlPoint = Singleton<Line>.Instance.QueueControlPoint ();
		}  while (controlPoint.position.y - 1f < level.distance);

		while (Singleton<GameManager>.Instance.isPlaying && !distance.IsMin ()) {
			// Subtracts this frame's line movement; reaching the minimum ends the level.
			distance.Remove (Singleton<Line>.Instance.movement, true);

			if (distance.IsMin ()) {
				GameOver ();
				yield break;
			}

			yield return null;
		}
	}

	private void GameOver () {
		// Ends the run by setting the charge to zero.
		Singleton<GameManager>.Instance.charge.Set (0f, true);
	}

	/// <summary>
	/// Adds three phases: a build-up at start speed, then constant acceleration to max speed, then
	/// the rest at max speed. Example: distance 100, start speed 5, build-up 2, acceleration 1 and
	/// max 10 give 2 s with 90 left. Accelerating then takes 5 s over 37.5 units, and 52.5 units at
	/// speed 10 take 5.25 s, for 12.25 s in all.
	/// </summary>
	private float CalculateMinimumTime (TimeAttackSettings level) {
		float time = 0f;
		float distance = level.distance;
		float startSpeed = level.speed.Get () * Singleton<Line>.Instance.speed;
		float maxSpeed = startSpeed;

		if (modifiers.closeTrackingBonus.buildUpTime != 0f) {
			time += modifiers.closeTrackingBonus.buildUpTime;
			distance -= modifiers.closeTrackingBonus.buildUpTime * startSpeed;
		}

		float accel = Singleton<Line>.Instance.speed * modifiers.closeTrackingBonus.CalculateAmountPerSecond (level.speed);
		// With no acceleration, the whole remaining distance is covered at start speed.
		if (accel > 0f) {
			maxSpeed = level.speed.GetMax () * Singleton<Line>.Instance.speed;
			float speedDiff = maxSpeed - startSpeed;
			float accelTime = speedDiff / accel;
			float distTravelled = startSpeed * accelTime + speedDiff / accelTime * Mathf.Pow (accelTime, 2f) * 0.5f;
			time += accelTime;
			distance -= distTravelled;
		}

		time += distance / maxSpeed;
		return time;
	}

	public int GetLevelIndex (TimeAttackSettings level) {
		// Returns -1 for a level that is not in the array.
		return System.Array.IndexOf(levels, level);
	}

	public TimeAttackSettings GetLevel (int levelIndex) {
		// Returns null past the end, while a negative index throws.
		if (levelIndex < levels.Length) {
			return levels [levelIndex];
		}
		return null;
	}

	public override bool IsBetterScore (float newScore, float oldScore) {
		// A lower time is better, and an old score of 0 or less counts as no result, so any new
		// score beats it.
		return newScore < oldScore || oldScore <= 0f;
	}

	public override string GetScoreBragString () {
		// The performance index is the star count used to pick the message.
		int performance = GetPerformance (level, Singleton<ScoreManager>.Instance.GetScore ()).index;

		string modeName = string.Format ("{0} level {1}", niceName, level.name);
		switch (performance) {
		case 0:
			return string.Format ("I failed spectacularly in Doppler {0}! Can you do better?", modeName);
		case 1:
			return string.Format ("I finished Doppler {0} with {1} star! Can you do better?", modeName, performance);
		case 2:
			return string.Format ("I finished Doppler {0} with {1} stars! Can you do better?", modeName, performance);
		default:
			return string.Format ("I finished Doppler {0} with {1} stars! Can you?", modeName, performance);
		}
	}

	public override string GetSettingsKey () {
		return GetSettingsKey (level);
	}

	public string GetSettingsKey (TimeAttackSettings level) {
		// Appends the level index to the mode's key, e.g. "<base>_2" for the third level.
		return string.Format("{0}_{1}", base.GetSettingsKey(), GetLevelIndex (level));
	}

	public void SetLevel (TimeAttackSettings level) {
		// Also sets the leaderboard index, so scores go to the chosen level's board.
		levelIndex = leaderboardIndex = GetLevelIndex (level);
	}

	public float GetMinimumTime (TimeAttackSettings level) {
		int levelIndex = GetLevelIndex (level);
		// A cached 0 is recomputed, so a computed time of exactly 0 is never cached.
		if (minimumTimes[levelIndex] == 0f) {
			minimumTimes[levelIndex] = CalculateMinimumTime (levels[levelIndex]);
		}
		return minimumTimes[levelIndex];
	}

	public float[] GetRealPerformanceLimits (TimeAttackSettings level) {
		float minimumTime = GetMinimumTime (level);
		// Adds two frames of slack, about 0.033 s at 60 fps.
		float minFrameBuffer = 2f / Application.targetFrameRate;
		float[] limits = new float[performanceLimits.Length];

		for (int i = 0; i < performanceLimits.Length; i++) {
			// With a minimum of 20 s and the default multipliers, the limits become about 20.03,
			// 24.03 and 30.03.
			limits[i] = performanceLimits[i] * minimumTime + minFrameBuffer;
		}
		return limits;
	}

	public TimeAttackPerformance GetPerformance (TimeAttackSettings level, float score) {
		// A score of 0 means no finished run and gives an empty performance.
		if (score == 0f) {
			return new TimeAttackPerformance ();
		}

		float[] realPerformanceLimits = GetRealPerformanceLimits (level);
		// Finds the index of the first limit at or above the score, which is the best rating
		// reached.
		int index = System.Array.FindIndex (realPerformanceLimits, l => score <= l);

		// The score wasn't below the worst limit so doesn't qualify for a performance
		if (index == -1) {
			return new TimeAttackPerformance ();
		}

		float remainder = 0f;
		if (index > 0) {
			// Measures progress toward the next better limit. With the limits above, a score of 22
			// gives index 1 and a remainder of about 0.51.
			remainder = Mathf.InverseLerp (realPerformanceLimits[index], realPerformanceLimits [index - 1], score);
		}

		// Stars count down from the end of the array: index 0 of 3 gives 3 stars and index 2 gives
		// 1.
		TimeAttackPerformance performance = new TimeAttackPerformance (realPerformanceLimits.Length - index, remainder);

		string[] names = new string[realPerformanceLimits.Length];
		for (int i = 0; i < realPerformanceLimits.Length; i++) {
			names [i] = realPerformanceLimits [i].ToString ();
		}
		Debug.Log (string.Format("Calculate performance for level {0}, score {1}:\nMinimum time: {2}, Performance limits: {3}, Index: {4}, Remainder: {5}"
            , level.name, score, GetMinimumTime (level), string.Join (", ", names), performance.index, performance.remainder));

		return performance;
	}

	public override string GetAnalyticsResultString () {
		// Reports the index of the level being played.
		return string.Format("{0}: level complete: {1}", niceName, levelIndex);
	}
}
