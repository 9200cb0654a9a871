/*
 * Shows the game clock every frame and keeps the pause button visible only while the game runs and
 * the loop is not being dragged. Pause, resume and drag subscriptions are added in OnEnable and
 * removed in OnDisable, while the pause click is wired once in Awake.
 */
using UnityEngine;

public class ExtremeHUD : MonoBehaviour
{
	[SerializeField]
	private TimeText timeText;

	[SerializeField]
	private tk2dUIItem pauseButton;

	private void Awake()
	{
		pauseButton.OnClick += Singleton<GameManager>.Instance.Pause;
	}

	private void OnEnable()
	{
		pauseButton.gameObject.SetActive(true);
		Singleton<GameManager>.Instance.GamePauseEvent += OnPause;
		Singleton<GameManager>.Instance.GameResumeEvent += OnResume;
		Singleton<Loop>.Instance.DragStartEvent += OnDown;
		Singleton<Loop>.Instance.DragStopEvent += OnUp;
	}

	private void OnDisable()
	{
		// Managers that no longer exist are skipped instead of accessed when unsubscribing.
		if (Singleton<GameManager>.Exists)
		{
			Singleton<GameManager>.Instance.GamePauseEvent -= OnPause;
			Singleton<GameManager>.Instance.GameResumeEvent -= OnResume;
		}
		if (Singleton<Loop>.Exists)
		{
			Singleton<Loop>.Instance.DragStartEvent -= OnDown;
			Singleton<Loop>.Instance.DragStopEvent -= OnUp;
		}
	}

	private void Update()
	{
		timeText.SetTime(Singleton<GameManager>.Instance.time);
	}

	private void OnPause()
	{
		pauseButton.gameObject.SetActive(false);
	}

	private void OnResume()
	{
		pauseButton.gameObject.SetActive(true);
	}

	private void OnDown()
	{
		if (Singleton<GameManager>.Instance.currentState != GameState.Pause)
		{
			pauseButton.gameObject.SetActive(false);
		}
	}

	private void OnUp()
	{
		// A drag that ends during a pause must not bring back the button that OnPause hid;
		// OnResume restores it.
		if (Singleton<GameManager>.Instance.currentState != GameState.Pause)
		{
			pauseButton.gameObject.SetActive(true);
		}
	}
}
