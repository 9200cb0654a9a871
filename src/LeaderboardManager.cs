/*
 * Sends scores and achievement progress to Google Play Games through Unity's Social API and
 * PlayGamesPlatform, and keeps anything not sent in SecurePrefs until a later login. Every public
 * submit goes through Submit. When signed out, or when the service reports failure, the value is
 * cached under its own ID, and the ID is added to a comma-separated index stored under one of two
 * index keys. A successful login, silent at Awake or explicit through Login, raises LoggedInEvent,
 * loads achievements and replays the cached entries, deleting each one the service accepts.
 * Achievements loaded from the server are held in a dictionary that LoadAchievements reuses until
 * a game reset clears it.
 */
using UnityEngine;
using System;
using System.Linq;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class LeaderboardManager : Singleton<LeaderboardManager>
{
    const string cachedLeaderboardIDsKey = "CachedLeaderboardIDs";
    const string cachedAchievementIDsKey = "CachedAchievementIDs";

    const string keySeparator = ",";
    /// <summary>
    /// Appended to an ID to form the key of its second cached value, which for an achievement is
    /// its max steps.
    /// </summary>
    const string optionalValueKeySuffix = "1";

    public event Action LoggedInEvent;
    public event Action<Reign.Achievement[]> AchievementsLoadedEvent;

    /// <summary>
    /// Achievements keyed by ID; once filled, LoadAchievements answers from it without asking the
    /// server.
    /// </summary>
    System.Collections.Generic.Dictionary<string, Reign.Achievement> achievements;

    void Awake()
    {
        achievements = new System.Collections.Generic.Dictionary<string, Reign.Achievement>();

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // Silent login at startup; on success the callback runs OnLogin.
        Login(silent: true);

        GameManager.Instance.GameResetEvent += HandleGameReset;
    }

    void HandleGameReset()
    {
        achievements.Clear();
    }

    void OnLogin()
    {
        Debug.Log("LeaderboardManager LOGGED IN!!!");

        // notify listeners
        if (LoggedInEvent != null)
        {
            LoggedInEvent();
        }

        LoadAchievements();
        // Replays the values cached while signed out, now that the login has succeeded.
        SubmitCachedValues();
    }

    public void LoadAchievements()
    {
        Reign.RequestAchievementsCallbackMethod method = delegate(Reign.Achievement[] serverAchievements, bool success, string error)
        {
            if (!success)
            {
                if (AchievementsLoadedEvent != null)
                {
                    // A failed request reaches listeners as a null array, which is distinct from
                    // an empty result.
                    AchievementsLoadedEvent(null);
                }
                return;
            }

            // combine local and server achievements (use the highest values)
            foreach (Reign.Achievement achievement in serverAchievements)
            {
                if (achievements.ContainsKey(achievement.ID))
                {
                    // Progress already in the dictionary is added to the server's and capped at
                    // 100. E.g. 30 locally and 80 on the server gives min(100, 110) = 100, and the
                    // server object then replaces the local one.
                    float percentComplete = Mathf.Min(100f, achievements[achievement.ID].PercentComplete + achievement.PercentComplete);

                    achievement.PercentComplete = percentComplete;
                    achievements[achievement.ID] = achievement;
                }
                else
                {
                    achievements[achievement.ID] = achievement;
                }
            }

            Debug.Log("Achievement dict: " + achievements.Keys.MakeString());

            // notify listeners
            if (AchievementsLoadedEvent != null)
            {
                AchievementsLoadedEvent(achievements.Values.ToArray());
            }
        };

        // A non-empty dictionary is returned as it is, so server data is fetched only on the first
        // load or after a reset empties the dictionary.
        if (achievements.Count > 0)
        {
            if (AchievementsLoadedEvent != null)
            {
                AchievementsLoadedEvent(achievements.Values.ToArray());
            }
        }
        else
        {
            Reign.ScoreManager.RequestAchievements(method);
        }
    }

    string[] GetCachedKeys(string cachingKey)
    {
        if (PlayerPrefs.HasKey(cachingKey))
        {
            string keysString = SecurePrefs.ReadString(cachingKey, string.Empty);

            // Empty entries are dropped, so an empty string or a trailing comma yields no extra
            // IDs.
            return keysString.Split(keySeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }
        else
        {
            return new string[0];
        }
    }

    void SetCachedKeys(string cachingKey, System.Collections.Generic.List<string> keys)
    {
        if (keys.Count == 0)
        {
            // An empty index removes its key entirely, so GetCachedKeys then returns an empty
            // array.
            PlayerPrefs.DeleteKey(cachingKey);
        }
        else
        {
            string keysString = string.Join(keySeparator, keys.ToArray());

            SecurePrefs.SaveString(cachingKey, keysString);
        }
    }
        
    void SubmitCachedValues(string cachingKey, Action<Action<bool>, string, int, int> submitAction)
    {
        string[] cachedKeys = GetCachedKeys(cachingKey);

        Debug.Log(string.Format("Found {0} cached values to submit for {1}", cachedKeys.Length, cachingKey));

        if (cachedKeys.Length == 0)
        {
            return;
        }

        // local list so lambdas can refer to it (see below)
        System.Collections.Generic.List<string> cachedKeysList = new System.Collections.Generic.List<string>(cachedKeys);

        // removes a key
        Action<string> RemoveCachedKey = delegate(string key)
        {
            // Deletes both the value and its optional second value, then rewrites the index from
            // the shrinking list, so each accepted entry is dropped as soon as its callback
            // succeeds.
            SecurePrefs.Delete(key);
            SecurePrefs.Delete(key + optionalValueKeySuffix);

            cachedKeysList.Remove(key);
            SetCachedKeys(cachingKey, cachedKeysList);
        };

        // submit all cached keys with their values
        foreach (string ID in cachedKeys)
        {
            // -1 marks a missing value; such an ID is removed from the index without being
            // submitted.
            int value = SecurePrefs.ReadInt(ID, -1);

            if (value != -1)
            {
                Debug.Log(string.Format("Submit cached value to key {0}: {1}", ID, value));

                int optionalValue = SecurePrefs.ReadInt(ID + optionalValueKeySuffix, -1);

                // Entries are removed only in the success callback, so a failed submission stays
                // cached for the next replay; a score entry has no second value and passes -1.
                submitAction(delegate(bool success)
                {
                    if (success)
                    {
                        Debug.Log(string.Format("Successfully submitted cached value to key {0}: {1}", ID, value));
                        RemoveCachedKey(ID);
                    }
                }, ID, value, optionalValue);
            } else {
                RemoveCachedKey(ID);
            }
        }
    }

    void SubmitAchievementNoCaching(Action<bool> callback, string ID, int steps, int maxSteps)
    {
        // Zero steps is reported as 100 percent progress; any other count is sent as an increment
        // of that many steps.
        if (steps == 0)
        {
            // hack for non-stepped achievements: if added steps is 0, just set percent complete to 100%
            Social.ReportProgress(ID, 100f, callback);
        }
        else
        {
            PlayGamesPlatform.Instance.IncrementAchievement(ID, steps, callback);
        }
    }

    /// <summary>
    /// The unused fourth parameter gives this method the same delegate shape as
    /// SubmitAchievementNoCaching, so SubmitCachedValues can take either.
    /// </summary>
    void SubmitScoreNoCaching(Action<bool> callback, string leaderboardID, int score, int unusedValue = default(int))
    {
        Action<bool> internalCallback = delegate(bool success) 
        {
            if (success)
            {
                Debug.Log(string.Format("Submitted score of {0} to leaderboard {1}.", score, leaderboardID));
            } else {
                Debug.Log(string.Format("Failed to submit score of {0} to leaderboard {1}, caching to submit later.", score, leaderboardID));
            }

            if (callback != null)
            {
                callback(success);
            }
        };
        
        Social.ReportScore(score, leaderboardID, (bool success) => {
            internalCallback(success);
        });
    }

    /// <summary>
    /// Signed out means cache at once; signed in means try the service and cache only if its
    /// callback reports failure.
    /// </summary>
    void Submit(Action cachingAction, Action<Action<bool>> noCachingAction)
    {
        if (!IsLoggedIn())
        {
            cachingAction();
        } else {
            noCachingAction((bool success) => {
                if (!success) {
                    cachingAction();
                }
            });
        }
    }

    void Cache(string cachingKey, string key, int value, int? optionalValue = null)
    {
        // cache the value
        SecurePrefs.SaveInt(key, value);

        if (optionalValue.HasValue)
        {
            SecurePrefs.SaveInt(key + optionalValueKeySuffix, optionalValue.Value);
        }

        // store the cached key
        System.Collections.Generic.List<string> cachedKeys = new System.Collections.Generic.List<string>(GetCachedKeys(cachingKey));

        // The value is overwritten on every call, but the ID enters the index only once, so
        // caching one ID again keeps a single entry.
        if (!cachedKeys.Contains(key))
        {
            cachedKeys.Add(key);
            SetCachedKeys(cachingKey, cachedKeys);
        }
    }

    void CacheScore(string ID, int score)
    {
        // only cache if new score is better, as the current mode ranks scores (lower times win in time attack)
        if (ModeManager.Instance.current.IsBetterScore(score, SecurePrefs.ReadInt(ID, 0)))
        {
            Debug.Log(string.Format("Cache score for leaderboard {0}: {1}", ID, score));
            // Scores carry no second value, so only the ID key is written.
            Cache(cachedLeaderboardIDsKey, ID, score);
        }
    }

    public void CacheAchievement(string ID, int steps, int maxSteps)
    {
        // Steps accumulate across caches; e.g. 2 cached steps plus 3 new ones stores 5, and the
        // latest maxSteps overwrites the stored one.
        steps += SecurePrefs.ReadInt(ID, 0); // add existing steps
        Debug.Log(string.Format("Cache steps for achievements {0}: {1}", ID, steps));
        Cache(cachedAchievementIDsKey, ID, steps, maxSteps);
    }

    public void SubmitCachedValues()
    {
        if (IsLoggedIn())
        {
            // check all cached values and submit them
            SubmitCachedValues(cachedLeaderboardIDsKey, SubmitScoreNoCaching);
            SubmitCachedValues(cachedAchievementIDsKey, SubmitAchievementNoCaching);
        }
    }

    public void SubmitAchievement(string ID, int steps, int maxSteps)
    {
        // Trimming means stray whitespace in the ID does not create a separate cache entry or
        // service ID.
        ID = ID.Trim();
        
        Submit(
            cachingAction: () => {
                CacheAchievement(ID, steps, maxSteps);
            },
            noCachingAction: (callback) => {
                SubmitAchievementNoCaching(callback, ID, steps, maxSteps);
            });
    }

    public bool CheckAchievementCompletion(string ID)
    {
        return false;
    }
    
    /// <summary>
    /// milliseconds is submitted as the raw score; when it is cached, it is first ranked against
    /// the cached value by the current mode's IsBetterScore.
    /// </summary>
    public void SubmitScore(string ID, int milliseconds)
    {
        ID = ID.Trim();
        
        Submit(
            cachingAction: () => {
                CacheScore(ID, milliseconds);
            },
            noCachingAction: (callback) => {
	            SubmitScoreNoCaching(callback, ID, milliseconds);
                
            });
    }
    
    public void ShowLeaderboard()
    {
        UIManager.Instance.ShowLeaderboard();
    }

    public void ShowAchievements()
    {
        UIManager.Instance.ShowAchievements();
    }

    public bool IsLoggedIn()
    {
        return Social.localUser.authenticated;
    }

    public void Login(Action<bool> callback = null, bool silent = false)
    {
        Debug.Log("Login leaderboards...");

        Action<bool> InternalCallback = delegate(bool success)
        {
			Debug.Log("LeaderboardManger: Login : On Authentication");
			
            if (success)
            {
                Debug.Log("Successfully logged in leaderboards");
                OnLogin();
            }
            else
            {
                Debug.LogWarning("Failed to login leaderboards");
            }

            if (callback != null)
            {
                callback(success);
            }
        };
        
        // silent is passed to Authenticate; the wrapping callback runs OnLogin on success before
        // calling the caller's callback.
        PlayGamesPlatform.Instance.Authenticate(InternalCallback, silent);
    }
}
