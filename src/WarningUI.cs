/*
 * Shows in-play warnings, such as a line hit or a stopped drag, in a single banner fed by a queue.
 * Start finds the tweens, subscribes to the game events and then loops forever. A queued warning
 * sets the banner's colour and text and plays the In tweens; a queued null plays the Out tweens.
 * Each step waits for its tweens to finish before the next item is taken. The Loop events are
 * subscribed only if the warnings setting is on at play start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WarningNotification {

	public string label;
	public Color bgColor;
}

public class LineHitUI : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh warningTextMesh;
	[SerializeField]
	private tk2dBaseSprite bgSprite;
	[SerializeField]
	private WarningNotification lineHitNotification;
	[SerializeField]
	private WarningNotification noDragNotification;

	private iTweenEvent[] tweenIns;
	private iTweenEvent[] tweenOuts;
	
	/// <summary>
	/// Holds warnings and null hide markers in arrival order; the loop in Start is the only
	/// consumer.
	/// </summary>
	private Queue<WarningNotification> queuedWarnings;

	private WarningNotification currentWarning;
	private WarningNotification lastWarning;

	private IEnumerator Start () {
		queuedWarnings = new Queue<WarningNotification> ();

		iTweenEvent[] tweens = GetComponentsInChildren<iTweenEvent> ();
		tweenIns = Singleton<UIManager>.Instance.FindTweens (tweens, "In");
		tweenOuts = Singleton<UIManager>.Instance.FindTweens (tweens, "Out");

		Singleton<GameManager>.Instance.PlayStartEvent += HandlePlayStartEvent;
		Singleton<GameManager>.Instance.GameEndEvent += HandleGameEndEvent;
		Singleton<GameManager>.Instance.GameOverEvent += HandleGameEndEvent;

		while (true) {
			if (queuedWarnings.Count > 0) {

				currentWarning = queuedWarnings.Dequeue ();

				if (currentWarning != null) {

					bgSprite.color = currentWarning.bgColor;
					warningTextMesh.text = currentWarning.label;

					yield return StartCoroutine (Singleton<UIManager>.Instance.PlayTweens (tweenIns, 0f));
				} else {
					yield return StartCoroutine (Singleton<UIManager>.Instance.PlayTweens (tweenOuts, 0f));
				}
			} else {
				yield return null;
			}
		}
	}

	void HandlePlayStartEvent () {

		if (!Singleton<GameManager>.Instance.showGameWarnings)
			return;

		Singleton<Loop>.Instance.LineHitEvent += HandleLineHitEvent;
		Singleton<Loop>.Instance.DragStopEvent += HandleDragStopEvent;

		Singleton<Loop>.Instance.ConnectionChangeEvent += HandleConnectionChangeEvent;
	}

	void HandleGameEndEvent () {

		if (!Singleton<GameManager>.Instance.showGameWarnings)
			return;

		Singleton<Loop>.Instance.LineHitEvent -= HandleLineHitEvent;
		Singleton<Loop>.Instance.DragStopEvent -= HandleDragStopEvent;

		Singleton<Loop>.Instance.ConnectionChangeEvent -= HandleConnectionChangeEvent;

		ClearNotifications ();
	}

	void HandleConnectionChangeEvent (TrackType trackType) {
		if (trackType != TrackType.None) {
			RemoveNotification ();
		}
	}

	void HandleDragStopEvent () {
		AddNotification (noDragNotification);
	}

	void HandleLineHitEvent () {
		AddNotification (lineHitNotification);
	}

	/// <summary>
	/// A new warning is dropped outside the Play state; otherwise a hide is queued first if a
	/// warning is up, giving hide then show. A null argument skips both checks and queues a plain
	/// hide.
	/// </summary>
	void AddNotification (WarningNotification warning) {

		if (warning != null) {
			if (Singleton<GameManager>.Instance.currentState != GameState.Play)
				return;
			RemoveNotification ();
		}

		// Records the most recent queued item, so after a hide it is null and RemoveNotification
		// queues no second hide.
		lastWarning = warning;

		queuedWarnings.Enqueue (warning);
	}

	void RemoveNotification () {
		if (lastWarning != null) {
			AddNotification (null);
		}
	}

	void ClearNotifications () {
		queuedWarnings.Clear ();

		// The queue was just emptied, so this checks the item the loop last took, to make sure a
		// visible banner still gets a hide.
		if (currentWarning != null) {
			AddNotification (null);
		}
	}
}
