/*
 * Sets achievements from saved progress. EvaluateLevelCompletion checks the campaign and challenge
 * level lists, and EvaluateSecretAcquired checks the secret flags. Both pass to Unlock, which logs
 * an achievement only the first time its name enters the set. The set lives on the instance, so a
 * new instance would log again. Instance finds an existing component, or creates one on an object
 * kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unlocks the achievements that the saved progress has earned, each once.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public const string ALL_CAMPAIGN_LEVELS = "All campaign levels completed";
    public const string ALL_CHALLENGE_LEVELS = "All challenge levels completed";
    public const string ALL_SECRETS = "All secrets found";

    private static AchievementManager _singleton;

    public static AchievementManager Instance {
        get {
            if (_singleton == null) {
                _singleton = FindObjectOfType<AchievementManager>();
                if (_singleton == null) {
                    GameObject newInstance = new GameObject("AchievementManager Singleton");
                    _singleton = newInstance.AddComponent<AchievementManager>();
                    DontDestroyOnLoad(newInstance);
                }
            }
            return _singleton;
        }
    }

    private readonly HashSet<string> unlocked = new HashSet<string>();

    public void EvaluateLevelCompletion()
    {
        if (AllCompleted(Level.campaignLevels)) {
            Unlock(ALL_CAMPAIGN_LEVELS);
        }
        if (AllCompleted(Level.challengeLevels)) {
            Unlock(ALL_CHALLENGE_LEVELS);
        }
    }

    public void EvaluateSecretAcquired()
    {
        // The Count test stops an empty secret list from counting as all found.
        if (SecretManager.secrets.Count > 0 && !SecretManager.secrets.Contains(false)) {
            Unlock(ALL_SECRETS);
        }
    }

    private static bool AllCompleted(List<Level> levels)
    {
        // A missing or empty list counts as not completed, so no achievement unlocks before any
        // levels exist.
        if (levels == null || levels.Count == 0) {
            return false;
        }
        foreach (Level level in levels) {
            if (level.Unlock != Level.UnlockState.Completed) {
                return false;
            }
        }
        return true;
    }

    private void Unlock(string achievement)
    {
        // HashSet.Add returns false for a name already present, so a repeated evaluation logs
        // nothing.
        if (unlocked.Add(achievement)) {
            Debug.Log("Achievement unlocked: " + achievement);
        }
    }
}
