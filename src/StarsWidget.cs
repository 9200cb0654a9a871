/*
 * Each time it is enabled, clears the stars, waits delay seconds, then animates the time attack
 * rating for the current score at the handler's level.
 */
using UnityEngine;
using System.Collections;

public class StarsWidget : MonoBehaviour {
    [SerializeField] float delay;
    StarDisplay stars;
    TimeAttackModeHandler handler;

    void Awake () {
        stars = GetComponentInChildren<StarDisplay>();
        handler = Singleton<ModeManager>.Instance.GetHandler<TimeAttackModeHandler>();
    }
    
    void OnEnable () {
        StartCoroutine(Animate());
    }

    IEnumerator Animate () {
        stars.Clear();
        yield return new WaitForSeconds(delay);

        float score = Singleton<ScoreManager>.Instance.GetScore();
        TimeAttackPerformance performance = handler.GetPerformance(handler.level, score);
        StartCoroutine(stars.AnimateScore(performance));
    }
}
