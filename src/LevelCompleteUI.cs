/*
 * Shows the current level's caption as a banner when play starts or an infinite-mode level
 * completes, and hides it on game over. Start finds the In and Out tween sets among the child
 * tween events once. OnEnable subscribes to the game and mode events, and OnDisable removes those
 * subscriptions. The showing flag links Hide to the display coroutine, so a hide ends the
 * coroutine's wait early.
 */
using UnityEngine;
using System.Collections;

public class LevelCompleteUI : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh titleMesh;
	[SerializeField]
	private float displayTime = 2f;

	private iTweenEvent[] tweenIns;
	private iTweenEvent[] tweenOuts;
	private bool showing;
	
	private InfiniteModeHandler handler;

	void Start () {

		iTweenEvent[] tweens = GetComponentsInChildren<iTweenEvent> ();
		tweenIns = Singleton<UIManager>.Instance.FindTweens (tweens, "In");
		tweenOuts = Singleton<UIManager>.Instance.FindTweens (tweens, "Out");
	}

	void OnEnable () {
		Singleton<GameManager>.Instance.GameOverEvent += HandleGameStopEvent;
		Singleton<GameManager>.Instance.PlayStartEvent += HandlePlayStartEvent;

		// The current mode is cast with as and subscribed to straight away, so this component
		// expects an infinite-mode handler to be current whenever it is enabled.
		handler = Singleton<ModeManager>.Instance.current as InfiniteModeHandler;

		handler.LevelCompleteEvent += HandleLevelCompleteEvent;
	}

	void OnDisable () {

		if (Singleton<GameManager>.Exists) {
			Singleton<GameManager>.Instance.GameOverEvent -= HandleGameStopEvent;
			Singleton<GameManager>.Instance.PlayStartEvent -= HandlePlayStartEvent;
		}

		if (handler != null) {
			handler.LevelCompleteEvent -= HandleLevelCompleteEvent;
		}
	}

	void HandleLevelCompleteEvent () {
		StopAllCoroutines ();
		StartCoroutine (ShowLevelName ());
	}

	void HandlePlayStartEvent () {
		StopAllCoroutines ();
		StartCoroutine (ShowLevelName ());
	}

	void HandleGameStopEvent () {
		Hide ();
	}

	/// <summary>
	/// Any banner already showing is hidden first. Its coroutine was stopped before this one
	/// started, so only the newest banner stays up; clearing showing ends the wait on a game over.
	/// </summary>
	IEnumerator ShowLevelName () {

		Hide ();

		InfiniteModeHandler handler = Singleton<ModeManager>.Instance.current as InfiniteModeHandler;

		LevelInfo level = handler.GetCurrentLevel ();

		if (level == null)
			yield break;

		titleMesh.text = level.caption;
		
		showing = true;
		PlayTweens (tweenIns);

		// The countdown uses unscaled time, so it keeps running when the time scale is zero; with
		// displayTime 2 the banner stays up for about two real seconds.
		float waitTime = displayTime;

		while (waitTime > 0) {
			waitTime -= Time.unscaledDeltaTime;

			if (!showing) {
				yield break;
			}

			yield return null;
		}

		Hide ();
	}

	void PlayTweens (iTweenEvent[] tweens) {
		for (int i = 0; i < tweens.Length; i++) {
			// Tweens whose own object is inactive are skipped.
			if (tweens [i].gameObject.activeSelf) {
				tweens [i].Play ();
			}
		}
	}

	void Hide () {
		showing = false;

		PlayTweens (tweenOuts);
	}
}
