/*
 * Slides a help button in and out in step with game and tutorial events, and opens the help screen
 * when it is clicked. Awake splits the button's tweens into "In" and "Out" groups and subscribes
 * to the game events. The button is shown on game start and hidden on play start and game end.
 * While a tutorial is playing, it also hides during each drag of the loop and comes back when the
 * drag stops.
 */
using UnityEngine;

public class HelpButton : MonoBehaviour {
	[SerializeField] tk2dUIItem gameStartButton;

	iTweenEvent[] tweenIns;
	iTweenEvent[] tweenOuts;

	void Awake () {
		iTweenEvent[] tweenEvents = gameStartButton.gameObject.GetComponentsInChildren<iTweenEvent> ();
		// FindTweens picks the tweens in the child set that match the given group name.
		tweenIns = Singleton<UIManager>.Instance.FindTweens (tweenEvents, "In");
		tweenOuts = Singleton<UIManager>.Instance.FindTweens (tweenEvents, "Out");

		Singleton<GameManager>.Instance.GameStartEvent += HandleGameStartEvent;
		Singleton<GameManager>.Instance.PlayStartEvent += HandlePlayStartEvent;
		Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;

		Singleton<GameManager>.Instance.TutorialPlayEvent += HandleTutorialPlayEvent;
		Singleton<GameManager>.Instance.TutorialEndEvent += HandleTutorialEndEvent;

		gameStartButton.OnClick += HelpButtonClicked;
	}

	void HandleTutorialPlayEvent ()
	{
		// The drag handlers are attached only while a tutorial plays and are removed again when
		// the tutorial ends.
		Singleton<Loop>.Instance.DragStartEvent += HandleDragStartEvent;
		Singleton<Loop>.Instance.DragStopEvent += HandleDragStopEvent;
	}

	void HandleTutorialEndEvent ()
	{
		Singleton<Loop>.Instance.DragStartEvent -= HandleDragStartEvent;
		Singleton<Loop>.Instance.DragStopEvent -= HandleDragStopEvent;
	}

	void HelpButtonClicked () {
		Singleton<UIManager>.Instance.ShowHelp ();
	}

	void HandleGameStartEvent () {
		Singleton<UIManager>.Instance.StartPlayTweens (tweenIns);
	}

	void HandleGameEndEvent () {
		Singleton<UIManager>.Instance.StartPlayTweens (tweenOuts);
	}

	void HandlePlayStartEvent () {
		Singleton<UIManager>.Instance.StartPlayTweens (tweenOuts);
	}

	void HandleDragStartEvent () {
		// Hides the button while the player drags, so it does not sit over the play area.
		Singleton<UIManager>.Instance.StartPlayTweens (tweenOuts);
	}

	void HandleDragStopEvent () {
		Singleton<UIManager>.Instance.StartPlayTweens (tweenIns);
	}
}
