/*
 * Runs a two-step line-hit tutorial. It slows the game and shows the first prompt until input
 * stops being valid. It then swaps to the second prompt and the disconnected line colour, and
 * waits for valid input again before resuming the game and hiding itself. The pause menu is
 * blocked for the whole sequence, and a game end resets the saved transform and hides the
 * tutorial.
 */
using UnityEngine;
using System.Collections;

public class LineHitTutorial : MonoBehaviour {
    [SerializeField] float hideDelay = 1f;
    [SerializeField] float speedStopTime = 0.5f;
    [SerializeField] float speedRestoreTime = 1.5f;
    iTweenEvent[] tweenOuts;
    iTweenEvent[] firstTweenIns;
    iTweenEvent[] secondTweenIns;
    TransformDataCollection transformData;

    void Awake () {
        iTweenEvent[] tweens = GetComponentsInChildren<iTweenEvent>();

        firstTweenIns = Singleton<UIManager>.Instance.FindTweens(tweens, "FirstIn");
        secondTweenIns = Singleton<UIManager>.Instance.FindTweens(tweens, "SecondIn");
        tweenOuts = Singleton<UIManager>.Instance.FindTweens(tweens, "Out");
        // Captures the starting transform state so that HandleGameEndEvent can restore it if the
        // game ends mid-tutorial.
        transformData = new TransformDataCollection(transform);
        Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;
    }

    void OnEnable() {
        Singleton<UIManager>.Instance.blockPauseMenu = true;
        Singleton<GameManager>.Instance.Pause(speedStopTime);
        StartCoroutine(WaitForInput());
    }

    void OnDisable() {
        // Only clears the flag while a UIManager singleton exists.
        if (Singleton<UIManager>.Exists) {
            Singleton<UIManager>.Instance.blockPauseMenu = false;
        }
    }

    void HandleGameEndEvent() {
        transformData.Reset();
        gameObject.SetActive(false);
    }

    IEnumerator WaitForInput() {
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(firstTweenIns, 0f));
        while (Singleton<InputManager>.Instance.isInputValid) yield return null;
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(tweenOuts, 0f));
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(secondTweenIns, 0f));
        Singleton<Line>.Instance.SetDisconnectedColour();

        while (!Singleton<InputManager>.Instance.isInputValid) yield return null;
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(tweenOuts, 0f));
        Singleton<UIManager>.Instance.blockPauseMenu = false;
        Singleton<GameManager>.Instance.Resume(speedRestoreTime);
        // Waits for the longer of the hide delay and the speed restore before hiding; for example,
        // 1 and 1.5 give 1.5 seconds.
        yield return new WaitForSeconds(Mathf.Max(hideDelay, speedRestoreTime));
        gameObject.SetActive(false);
    }
}
