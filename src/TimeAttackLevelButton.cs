/*
 * Shows one time-attack level entry. Setup displays the level name and animates stars for the best
 * recorded score. It unlocks the button for the first level, or when the previous level's best
 * performance has an index above zero. Clicking sets this level on the time-attack handler and
 * starts the game.
 */
using UnityEngine;

public class TimeAttackLevelButton : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh titleMesh;
	[SerializeField]
	private tk2dBaseSprite bgSprite;
	[SerializeField]
	private StarDisplay stars;
    [SerializeField]
    private Color activeColour = Color.white;
    
    
	private tk2dUIItem button;
	private TimeAttackSettings level;

	private TimeAttackModeHandler handler;

	void Awake () {
		// Taken from whichever mode is current at Awake, so the button expects time attack to be
		// current when it is created.
		handler = Singleton<ModeManager>.Instance.current as TimeAttackModeHandler;

		button = GetComponent<tk2dUIItem> ();
		button.OnClick += HandleOnClick;
	}

	public void Setup (TimeAttackSettings settings, TimeAttackSettings previousSettings = null) {

		// The button starts locked: a locked entry keeps the prefab's colours, and only an
		// unlocked one gets activeColour and white star borders.
		button.enabled = false;
		
		level = settings;
		
		titleMesh.text = settings.name;

		float bestScore = Singleton<ScoreManager>.Instance.GetBestScore (handler.GetSettingsKey (level));
		TimeAttackPerformance performance = handler.GetPerformance (level, bestScore);

		StartCoroutine (stars.AnimateScore (performance));

		bool showLevel = false;
        
		if (previousSettings == null) {
			showLevel = true;
		} else {
			float previousScore = Singleton<ScoreManager>.Instance.GetBestScore (handler.GetSettingsKey (previousSettings));
			TimeAttackPerformance previousPerformance = handler.GetPerformance (previousSettings, previousScore);

			// A previous level whose best performance has index 0 keeps this one locked; index 1
			// or higher unlocks it.
			if (previousPerformance.index > 0) {
				showLevel = true;
			}
		}

		if (showLevel) {
			button.enabled = true;

			bgSprite.color = activeColour;
			titleMesh.color = activeColour;
			for (int i = 0; i < stars.stars.Length; i++) {
				stars.stars [i].border.color = Color.white;
			}
		}
	}

	void HandleOnClick () {
		handler.SetLevel (level);

		Singleton<GameManager>.Instance.StartGame ();
	}
}
