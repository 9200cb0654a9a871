/*
 * Drives a HUD with the game clock, a pause button, and three stat bars for charge, close-tracking
 * bonus progress and level progress. Bars and mode events are wired once in Start, while pause and
 * drag subscriptions follow enable and disable. A level warning recolours the clock; level
 * completion, game over and game end restore it, and completion also plays a fade.
 */
using UnityEngine;

public class InfiniteHUD : MonoBehaviour
{
	[SerializeField]
	private TimeText timeText;

	[SerializeField]
	private tk2dUIItem pauseButton;

	[SerializeField]
	private HUDStatBar chargeBar;

	[SerializeField]
	private HUDStatBar boostBar;

	[SerializeField]
	private HUDStatBar progressBar;

	[SerializeField]
	private Color levelCountdownColour;

	[SerializeField]
	private Fade levelCompleteFade;

	private void Awake()
	{
		pauseButton.OnClick += Singleton<GameManager>.Instance.Pause;
	}

	private void Start()
	{
		// Until this runs the bars have no trackValue, so their OnEnable and Update skip drawing.
		chargeBar.trackValue = Singleton<GameManager>.Instance.charge;
		InfiniteModeHandler handler = Singleton<ModeManager>.Instance.GetHandler<InfiniteModeHandler>();
		handler.LevelWarningEvent += HandleLevelWarningEvent;
		handler.LevelCompleteEvent += HandleLevelCompleteEvent;
		// Game over and game end share one handler, so the clock colour is reset whichever way a
		// run stops.
		Singleton<GameManager>.Instance.GameOverEvent += HandleGameStopEvent;
		Singleton<GameManager>.Instance.GameEndEvent += HandleGameStopEvent;
		boostBar.trackValue = handler.modifiers.closeTrackingBonus.progress;
		progressBar.trackValue = handler.levelProgress;
	}

	private void OnEnable()
	{
		pauseButton.gameObject.SetActive(true);
		Singleton<GameManager>.Instance.GamePauseEvent += HandleGamePauseEvent;
		Singleton<GameManager>.Instance.GameResumeEvent += HandleGameResumeEvent;
		Singleton<Loop>.Instance.DragStartEvent += HandleDragStartEvent;
		Singleton<Loop>.Instance.DragStopEvent += HandleDragStopEvent;
	}

	private void OnDisable()
	{
		if (Singleton<GameManager>.Exists)
		{
			Singleton<GameManager>.Instance.GamePauseEvent -= HandleGamePauseEvent;
			Singleton<GameManager>.Instance.GameResumeEvent -= HandleGameResumeEvent;
		}
		if (Singleton<Loop>.Exists)
		{
			Singleton<Loop>.Instance.DragStartEvent -= HandleDragStartEvent;
			Singleton<Loop>.Instance.DragStopEvent -= HandleDragStopEvent;
		}
	}

	private void Update()
	{
		timeText.SetTime(Singleton<GameManager>.Instance.time);
	}

	private void HandleGamePauseEvent()
	{
		pauseButton.gameObject.SetActive(false);
	}

	private void HandleGameResumeEvent()
	{
		pauseButton.gameObject.SetActive(true);
	}

	private void HandleDragStartEvent()
	{
		if (Singleton<GameManager>.Instance.currentState != GameState.Pause)
		{
			pauseButton.gameObject.SetActive(false);
		}
	}

	private void HandleDragStopEvent()
	{
		// During a tutorial the button also stays hidden after a drag ends.
		if (Singleton<GameManager>.Instance.currentState != GameState.Pause && !Singleton<GameManager>.Instance.isPlayingTutorial)
		{
			pauseButton.gameObject.SetActive(true);
		}
	}

	private void HandleLevelWarningEvent()
	{
		timeText.SetColour(levelCountdownColour);
	}

	private void HandleLevelCompleteEvent()
	{
		timeText.ResetColour();
		// The fade runs as a coroutine on this component, so deactivating this object stops it.
		StartCoroutine(levelCompleteFade.FadeInOut(0.1f));
	}

	private void HandleGameStopEvent()
	{
		timeText.ResetColour();
	}
}
