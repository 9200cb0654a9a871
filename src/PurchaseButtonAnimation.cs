/*
 * Animates a purchase button. It tweens in when enabled and again after a game over or a game end,
 * and tweens out when a game starts. It also runs a flash loop from a Fade component, started in
 * Start and stopped on disable. Awake finds the tween sets before OnEnable first plays the In set.
 */
using UnityEngine;

public class PurchaseButtonAnimation : MonoBehaviour {

	[SerializeField]
	private Fade flasher;

	private iTweenEvent[] inTweens;
	private iTweenEvent[] outTweens;
	
	void Awake () {
		iTweenEvent[] tweens = GetComponentsInChildren<iTweenEvent> ();
		inTweens = Singleton<UIManager>.Instance.FindTweens (tweens, "In");
		outTweens = Singleton<UIManager>.Instance.FindTweens (tweens, "Out");
	}
	
	void OnEnable () {
		
		Singleton<GameManager>.Instance.GameStartEvent += HandleGameStart;
		Singleton<GameManager>.Instance.GameOverEvent += HandleGameOver;
		Singleton<GameManager>.Instance.GameEndEvent += HandleGameEnd;

		Singleton<UIManager>.Instance.StartPlayTweens (inTweens);
	}
	
	void Start () {
		StartCoroutine (flasher.Loop ());
	}
	
	void OnDisable () {
		
		if (Singleton<GameManager>.Exists) {
			Singleton<GameManager>.Instance.GameStartEvent -= HandleGameStart;
			Singleton<GameManager>.Instance.GameOverEvent -= HandleGameOver;
			Singleton<GameManager>.Instance.GameEndEvent -= HandleGameEnd;
		}

		flasher.StopLoop ();
	}
	
	void HandleGameStart () {
		Singleton<UIManager>.Instance.StartPlayTweens (outTweens);
	}
	
	void HandleGameOver () {
		Singleton<UIManager>.Instance.StartPlayTweens (inTweens);
	}
	
	void HandleGameEnd () {
		Singleton<UIManager>.Instance.StartPlayTweens (inTweens);
	}
}
