/*
 * Plays this object's child tween animations in step with the game lifecycle. Awake splits the
 * child iTweenEvents into the sets UIManager picks out for "In" and "Out", and the handlers only
 * choose which set to start. The "In" set plays on enable, after game over and after game end, and
 * the "Out" set plays when a game starts.
 */
using UnityEngine;

public class NonGameButton : MonoBehaviour
{
    iTweenEvent[] inTweens, outTweens;


    void Awake()
    {
        var tweens = GetComponentsInChildren<iTweenEvent>();
        inTweens = UIManager.Instance.FindTweens(tweens, "In");
        outTweens = UIManager.Instance.FindTweens(tweens, "Out");
    }

    /// <summary>
    /// Subscriptions are made on every enable and undone in OnDisable, so each enable cycle leaves
    /// one handler per event.
    /// </summary>
    void OnEnable()
    {
        GameManager.Instance.GameStartEvent += HandleGameStart;
        GameManager.Instance.GameOverEvent += HandleGameOver;
        GameManager.Instance.GameEndEvent += HandleGameEnd;

        UIManager.Instance.StartPlayTweens( inTweens );
    }

    void OnDisable()
    {
        // Unsubscribes only while the GameManager still exists, so it matches the three
        // subscriptions made in OnEnable.
        if (GameManager.Exists)
        {
            GameManager.Instance.GameStartEvent -= HandleGameStart;
            GameManager.Instance.GameOverEvent -= HandleGameOver;
            GameManager.Instance.GameEndEvent -= HandleGameEnd;
        }
    }

    void HandleGameStart()
    {
        UIManager.Instance.StartPlayTweens( outTweens );
    }

    void HandleGameOver()
    {
        UIManager.Instance.StartPlayTweens( inTweens );
    }

	void HandleGameEnd()
    {
        UIManager.Instance.StartPlayTweens( inTweens );
    }
}
