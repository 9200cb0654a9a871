/*
 * Drives the movement tutorial's top notification bar from the Loop's drag, connection and
 * line-hit events, switching its text and between the warning and tracking colours. On enable it
 * subscribes to those events and to the game end event, tweens the top and bottom panels in and
 * shows the play button; on disable it unsubscribes again. The play button's click is hooked on
 * each drag stop and unhooked on each drag start, so it acts only after the player lets go.
 * Clicking tweens both panels out, stops the tutorial on the GameManager and starts the game.
 */
using UnityEngine;
using System.Collections;

public class MovementTutorial : MonoBehaviour {
    [SerializeField] string startText = "Keep that connection";
    [SerializeField] string trackingText = "Connected";
    [SerializeField] string tooWideText = "Too far apart";
    [SerializeField] string letGoText = "Quick, Reconnect";
    [SerializeField] string lineHitText = "Line Hit! Let go";
    [SerializeField] tk2dUIItem playButton;
    [SerializeField] tk2dBaseSprite topBGSprite;
    [SerializeField] tk2dTextMesh topTextMesh;
    [SerializeField] Color trackingColour;
    [SerializeField] Color warningColour;
    iTweenEvent[] tweenOuts;
    iTweenEvent[] tweenIns;
    iTweenEvent[] bottomTweenIns;
    iTweenEvent[] bottomTweenOuts;
    /// <summary>
    /// Snapshot of the starting transform, restored when the game ends.
    /// </summary>
    TransformData transformData;

    void Awake () {
        iTweenEvent[] tweens = GetComponentsInChildren<iTweenEvent>();

        tweenIns = Singleton<UIManager>.Instance.FindTweens(tweens, "In");
        tweenOuts = Singleton<UIManager>.Instance.FindTweens(tweens, "Out");
        bottomTweenIns = Singleton<UIManager>.Instance.FindTweens(tweens, "BottomIn");
        bottomTweenOuts = Singleton<UIManager>.Instance.FindTweens(tweens, "BottomOut");
        transformData = new TransformData(transform);
    }

    void OnDisable() {
        // Unsubscribes only from singletons that still exist, so disabling does not touch ones
        // that are gone.
        if (Singleton<GameManager>.Exists) {
            Singleton<GameManager>.Instance.GameEndEvent -= HandleGameEndEvent;
        }

        if (Singleton<Loop>.Exists) {
            Singleton<Loop>.Instance.DragStartEvent -= HandleDragStartEvent;
            Singleton<Loop>.Instance.DragStopEvent -= HandleDragStopEvent;
            Singleton<Loop>.Instance.ConnectionChangeEvent -= HandleConnectionChangeEvent;
            Singleton<Loop>.Instance.LineHitEvent -= HandleLineHitEvent;
        }

        // Removing a handler that was never added does nothing, so this is harmless when the
        // player never let go.
        playButton.OnClick -= HandlePlayClicked;
    }

    void OnEnable () {
        Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;
        Singleton<Loop>.Instance.DragStartEvent += HandleDragStartEvent;
        Singleton<Loop>.Instance.DragStopEvent += HandleDragStopEvent;
        Singleton<Loop>.Instance.ConnectionChangeEvent += HandleConnectionChangeEvent;
        Singleton<Loop>.Instance.LineHitEvent += HandleLineHitEvent;
        topBGSprite.color = trackingColour;
        topTextMesh.text = startText;
        TweenIn();
        TweenBottomIn();
        // The button is shown on every enable, but clicks reach HandlePlayClicked only after a
        // drag stop.
        playButton.gameObject.SetActive(true);
    }

    void SetNotification(string text, bool warning) {
        topBGSprite.color = warning ? warningColour : trackingColour;
        topTextMesh.text = text;
    }

    IEnumerator TweenOutSequence() {
        // Waits for all out tweens to finish before deactivating, so the panel is not cut off
        // mid-animation.
        yield return StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(tweenOuts, 0f));
        gameObject.SetActive(false);
    }

    void TweenIn() {
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(tweenIns));
    }

    void TweenBottomIn() {
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(bottomTweenIns));
    }

    void TweenBottomOut() {
        StartCoroutine(Singleton<UIManager>.Instance.PlayTweens(bottomTweenOuts));
    }

    void TweenOut() {
        StartCoroutine(TweenOutSequence());
    }

    void HandleDragStartEvent () {
        SetNotification(trackingText, false);
        // Play clicks are ignored while the player is dragging.
        playButton.OnClick -= HandlePlayClicked;
    }

    void HandleDragStopEvent () {
        SetNotification(letGoText, true);
        // Hooked on each stop and removed on each start, so the button works only between a
        // release and the next drag.
        playButton.OnClick += HandlePlayClicked;
    }

    void HandleConnectionChangeEvent(TrackType obj) {
        // Any other TrackType value leaves the notification unchanged.
        if (obj == TrackType.Full) {
            SetNotification(trackingText, false);
        }
        else if (obj == TrackType.None) {
            SetNotification(tooWideText, true);
        }
    }

    void HandleLineHitEvent() {
        SetNotification(lineHitText, true);
    }

    void HandlePlayClicked() {
        TweenOut();
        TweenBottomOut();
        Singleton<GameManager>.Instance.StopMoveTutorial();
        Singleton<GameManager>.Instance.StartGame();
    }

    void HandleGameEndEvent() {
        transformData.Reset();
        gameObject.SetActive(false);
    }
}
