/*
 * Runs the pre-play screen for the current mode. On enable it shows the tutorial button only in
 * the mode named Infinite and, when no tutorial is running, shows either the time-attack level
 * name or the stored best score. It then tweens in, waits until every start collider is held at
 * once while the game is not paused, starts either the movement tutorial or play, and tweens out
 * before deactivating. Hide restores the saved transforms so the next tween-in starts from the
 * same layout.
 */
using UnityEngine;
using System.Collections;

public class GameStartUI : MonoBehaviour
{
    public tk2dUIItem[] startColliders;

    [SerializeField]
    private GameObject scoreObject;

    [SerializeField]
    private GameObject levelObject;

    [SerializeField]
    private TimeText timeText;

    [SerializeField]
    private tk2dTextMesh levelTextMesh;

    [SerializeField]
    private tk2dUIItem tutorialButton;

    private iTweenEvent[] tweenOuts;
    private iTweenEvent[] tweenIns;

    [SerializeField]
    private float hideDelay = 1f;

    private TransformDataCollection transformData;

    private string levelText;

    void Awake()
    {
        Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;

        var tweens = GetComponentsInChildren<iTweenEvent>();
        tweenIns = Singleton<UIManager>.Instance.FindTweens(tweens, "In");
        tweenOuts = Singleton<UIManager>.Instance.FindTweens(tweens, "Out");

        if (levelTextMesh != null)
        {
            // The mesh's initial text is kept as the format pattern that OnEnable passes to
            // string.Format with the level name as its argument.
            levelText = levelTextMesh.text;
        }

        transformData = new TransformDataCollection(transform);
    }

    void OnEnable()
    {
        if (tutorialButton != null)
        {
            if (Singleton<ModeManager>.Instance.current.niceName == "Infinite")
                tutorialButton.gameObject.SetActive(true);
            else
                tutorialButton.gameObject.SetActive(false);
        }

        if (Singleton<ModeManager>.Instance.current.tutorialHandler.currentTutorial == null)
        {
            levelObject.SetActive(false);
            scoreObject.SetActive(false);

            var timeMode = Singleton<ModeManager>.Instance.current as TimeAttackModeHandler;
            if (timeMode != null)
            {
                levelObject.SetActive(true);
                levelTextMesh.text = string.Format(levelText, timeMode.level.name);
            }
            else
            {
                var topScore = Singleton<ScoreManager>.Instance.GetBestScore();
                // A best score of exactly 0 leaves the score panel hidden.
                if (topScore != 0)
                {
                    scoreObject.SetActive(true);
                    timeText.SetTime(topScore);
                }
            }
        }

		StartCoroutine(StartPlay());
    }

	IEnumerator WaitForInput(System.Func<bool> startCondition)
	{
		// Pause takes priority: even with all colliders pressed, the loop keeps yielding one frame
		// at a time until the state leaves Pause.
		while (Singleton<GameManager>.Instance.currentState == GameState.Pause || !startCondition())
		{
			yield return null;
		}
	}

    IEnumerator StartPlay()
    {
		Debug.Log("Going to Tween In : " + gameObject.name); 

        TweenIn();

        // TrueForAll over an empty startColliders array returns true, so with no colliders play
        // starts on the first unpaused frame.
        yield return StartCoroutine(WaitForInput(
       	 	() => System.Array.TrueForAll(startColliders, x => x.IsPressed)));

        if (Singleton<GameManager>.Instance.currentState == GameState.Tutorial
            && Singleton<ModeManager>.Instance.current.tutorialHandler.HasTutorial("Movement"))
        {
            Singleton<GameManager>.Instance.StartMoveTutorial();
        }
        else
        {
            Singleton<GameManager>.Instance.StartPlay();
        }


        TweenOut();
    }

    IEnumerator TweenOutSequence()
    {
        yield return StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(tweenOuts));

        yield return new WaitForSeconds(hideDelay);
        gameObject.SetActive(false);
    }

    void TweenIn()
    {
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(tweenIns));
    }

    public void TweenOut()
    {
        StartCoroutine(TweenOutSequence());
    }

    void HandleGameEndEvent()
    {
        Hide();
    }

    public void Hide()
    {
        transformData.Reset();
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Hiding first resets transforms and deactivates, so SetActive(true) fires OnEnable again
        // and replays the intro even when the screen is already visible.
        if (gameObject.activeSelf)
            Hide();
        gameObject.SetActive(true);
    }
}
