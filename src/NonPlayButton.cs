/*
 * Hides this object with its "Out" tweens when play starts or the game ends, and shows it with its
 * "In" tweens when a game starts. During a tutorial it also follows the Loop's drag events, hiding
 * on drag start and showing on drag stop. Those drag handlers are attached when the tutorial plays
 * and removed when it ends.
 */
using UnityEngine;

public class NonPlayButton : MonoBehaviour
{
    iTweenEvent[] tweenIns, tweenOuts;

    void Awake()
    {
        var tweens = GetComponentsInChildren<iTweenEvent>();
		tweenIns = UIManager.Instance.FindTweens( tweens, "In" );
		tweenOuts = UIManager.Instance.FindTweens( tweens, "Out" );

        // Subscribed in Awake rather than OnEnable, so these handlers stay attached and fire while
        // the component is disabled.
        GameManager.Instance.GameStartEvent += HandleGameStartEvent;
        GameManager.Instance.PlayStartEvent += HandlePlayStartEvent;
        GameManager.Instance.GameEndEvent += HandleGameEndEvent;

        GameManager.Instance.TutorialPlayEvent += HandleTutorialPlayEvent;
        GameManager.Instance.TutorialEndEvent += HandleTutorialEndEvent;
    }

    void HandleTutorialPlayEvent()
    {
        // Each TutorialPlayEvent adds another pair, so each drag handler runs once per unmatched
        // play until TutorialEndEvent removes it.
        Loop.Instance.DragStartEvent += HandleDragStartEvent;
        Loop.Instance.DragStopEvent += HandleDragStopEvent;
    }

    void HandleTutorialEndEvent()
    {
        Loop.Instance.DragStartEvent -= HandleDragStartEvent;
        Loop.Instance.DragStopEvent -= HandleDragStopEvent;
    }

    void HandleGameStartEvent()
    {
        UIManager.Instance.StartPlayTweens( tweenIns );
    }

    void HandleGameEndEvent()
    {
        UIManager.Instance.StartPlayTweens( tweenOuts );
    }

	void HandlePlayStartEvent()
    {
        UIManager.Instance.StartPlayTweens( tweenOuts );
    }

    void HandleDragStartEvent()
    {
        UIManager.Instance.StartPlayTweens( tweenOuts );
    }

    void HandleDragStopEvent()
    {
        UIManager.Instance.StartPlayTweens( tweenIns );
    }
}
