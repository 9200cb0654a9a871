/*
 * Tracks lifetime play statistics, saves them through SecurePrefs, and turns milestones into
 * achievement submissions to LeaderboardManager. Start indexes the serialized achievements by
 * name, loads saved state, then subscribes to GameManager and Loop events. Each play start runs a
 * per-frame coroutine that adds up distance and queues the distance achievement; when play ends it
 * saves and flushes the cached values. FireAchievement submits at once, while QueueAchievement
 * only caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsManager : Singleton<AchievementsManager> {
	
	[SerializeField]
	float	targetTotalDistance = 1000;
	[SerializeField]
	float	distanceStepSize = 10;
	[SerializeField]
	float	targetGameOvers = 100;

	#region Data
	public bool					achievementInRun { get; set; }
	float						totalDistanceTravelled;
	int							totalLineHitCount;
	int							totalGameOvers;
	float						stepProgress;

	#endregion

	[SerializeField]
	AchievementInfo[]			achievements;
	Dictionary<string, AchievementInfo> achievementDict;
	List<string>				achievedAchievements;
	
	/// <summary>
	/// Duplicate names in the serialized array leave the later entry in the dictionary. The list
	/// must exist before LoadSettings runs, because LoadSettings clears and refills it.
	/// </summary>
	void Start () {
		achievedAchievements = new List<string>();
		achievementDict = new Dictionary<string, AchievementInfo>();
		
		foreach (var a in achievements) {
			achievementDict[a.name] = a;
		}


		LoadSettings();
		
		Singleton<GameManager>.Instance.PlayStartEvent += HandlePlayStartEvent;
		Singleton<GameManager>.Instance.GameOverEvent += HandleGameOverEvent;
		Singleton<GameManager>.Instance.GameResetEvent += HandleGameResetEvent;
		Singleton<Loop>.Instance.LineHitEvent += HandleLineHitEvent;
	}

	void HandleGameOverEvent () {
		totalGameOvers++;
		// This fires on each game over while the count is at or below targetGameOvers.
		// FireAchievement returns early once the name is recorded.
		if (totalGameOvers <= targetGameOvers) {
			FireAchievement("Doppled");
		}
	}
	void HandleLineHitEvent () {
		totalLineHitCount++;
	}

	void HandlePlayStartEvent () {
		StartCoroutine(GameLoop());
		achievementInRun = false;
	}

	IEnumerator GameLoop ()	{
		while (Singleton<GameManager>.Instance.isPlaying) {
			totalDistanceTravelled += Singleton<Line>.Instance.movement;
			// Total distance
			if (totalDistanceTravelled < targetTotalDistance) {
				// Distance stepping
				stepProgress += Singleton<Line>.Instance.movement;
				// Example: with a step size of 10 and movement of 3 per frame, progress goes 3, 6,
				// 9, 12 and queues on the fourth frame. Resetting to 0 drops the extra 2.
				if (stepProgress >= distanceStepSize) {
					stepProgress = 0;
					QueueAchievement("FarAway");
				}
			}
			yield return null;
		}
		
		// This runs once isPlaying turns false, so the values are saved before the queued
		// achievements are submitted.
		SaveSettings();
		Singleton<LeaderboardManager>.Instance.SubmitCachedValues();
	}

	
	public void SaveSettings() {
		SecurePrefs.SaveFloat("TotalDistanceTravelled", totalDistanceTravelled);
		SecurePrefs.SaveFloat("DistanceStepProgress", stepProgress);
		SecurePrefs.SaveInt("TotalLineHits", totalLineHitCount);
		SecurePrefs.SaveInt("TotalGameOvers", totalGameOvers);
		
		SecurePrefs.SaveString("Achieved", string.Join("|", achievedAchievements.ToArray()));
	}

	public void LoadSettings() {
		totalDistanceTravelled = SecurePrefs.ReadFloat("TotalDistanceTravelled", 0);
		stepProgress = SecurePrefs.ReadFloat("DistanceStepProgress", 0);
		totalLineHitCount = SecurePrefs.ReadInt("TotalLineHits", 0);
		totalGameOvers = SecurePrefs.ReadInt("TotalGameOvers", 0);
		var achieved = SecurePrefs.ReadString("Achieved");
		achievedAchievements.Clear();
		// Empty segments are skipped, so an empty saved string yields no entries.
		foreach (var s in achieved.Split('|')) {
			if (s.Length > 0) {
				achievedAchievements.Add(s);
			}
		}
	}
	public void FireAchievement(string name) {
		if (achievedAchievements.Contains(name)) {
			return;
		}
		if (!achievementDict.ContainsKey(name)) {
			Debug.LogWarning(string.Format("Cannot find achievement \"{0}\"", name));
		} else {
			var info = achievementDict[name];
			// Stepped achievements send one step and are never added to the achieved list, so they
			// are sent on every call. Other achievements send 0, are recorded and mark the run.
			var steps = info.stepped ? 1 : 0;
			if (info.stepped) {
				Debug.Log(string.Format("Stepping achievement \"{0}\", {1} time", info.name, steps));
			} else {
				if (!achievedAchievements.Contains(name)) {
					achievementInRun = true;
					achievedAchievements.Add(name);
				}
				Debug.Log(string.Format("Unlocking achievement \"{0}\"", info.name));
			}
			Singleton<LeaderboardManager>.Instance.SubmitAchievement(info.achievementID, steps, info.steps);
		}
	}

	public void QueueAchievement (string name) {
		if (achievedAchievements.Contains(name)) {
			return;
		}
		if (!achievementDict.ContainsKey(name)) {
			Debug.LogWarning(string.Format("Cannot find achievement \"{0}\"", name));
		} else {
			var info = achievementDict[name];
			var steps = info.stepped ? 1 : 0;
			if (info.stepped) {
				Debug.Log(string.Format("Queuing stepped achievement \"{0}\", {1} time", info.name, steps));
			} else {
				if (!achievedAchievements.Contains(name)) {
					achievementInRun = true;
					achievedAchievements.Add(name);
				}
				Debug.Log(string.Format("queuing achievement \"{0}\"", info.name));
			}
			Singleton<LeaderboardManager>.Instance.CacheAchievement(info.achievementID, steps, info.steps);
		}
	}
	public AchievementInfo[] GetAchievementDefinitions () {
		return achievements;
	}

	/// <summary>
	/// Reloads the saved values, which discards any progress not yet written by SaveSettings.
	/// </summary>
	void HandleGameResetEvent () {
		LoadSettings();
	}
}
