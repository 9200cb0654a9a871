/*
 * Runs the time-attack level select. It lists the levels of one category as buttons spaced
 * downward under a parent, and rebuilds the list each time the menu is enabled or the category
 * changes. The left and right buttons cycle through the categories with wraparound. The back input
 * or the back button hides the menu and shows the main menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimeAttackMenu : MonoBehaviour {

	[SerializeField]
	private float buttonOffset = 1f;
	[SerializeField]
	private Transform levelSelectionParent;
	[SerializeField]
	private TimeAttackLevelButton levelSelectPrefab;

	[SerializeField]
	private tk2dUIItem leftCategoryButton;
	[SerializeField]
	private tk2dUIItem rightCategoryButton;
	[SerializeField]
	private tk2dUIItem backButton;
	[SerializeField]
	private tk2dTextMesh modeText;

	/// <summary>
	/// Starts at the enum's zero value and is kept as a field, so the chosen category survives
	/// hiding and showing the menu.
	/// </summary>
	private LevelCategory currentLevelCategory;

	private TimeAttackModeHandler handler;
	private List<TimeAttackLevelButton> levelButtons;

	void Awake () {

		levelButtons = new List<TimeAttackLevelButton> ();
		leftCategoryButton.OnClick += HandleLeftModeOnClick;
		rightCategoryButton.OnClick += HandleRightModeOnClick;
		backButton.OnClick += HandleCloseClick;

		handler = Singleton<ModeManager>.Instance.GetHandler<TimeAttackModeHandler> ();
	}
	
	void OnEnable () {

		Singleton<InputManager>.Instance.BackEvent += HandleCloseClick;
		ShowLevels ();
	}

	void OnDisable () {

		if (Singleton<InputManager>.Exists) {
			Singleton<InputManager>.Instance.BackEvent -= HandleCloseClick;
		}
	}

	void HandleCloseClick () {

		gameObject.SetActive (false);

		Singleton<UIManager>.Instance.mainMenu.Show ();
	}

	void ShowLevels () {

		modeText.text = currentLevelCategory.ToString ();

		TimeAttackSettings[] catLevels = Array.FindAll (handler.levels, (TimeAttackSettings level) => {
			return level.category == currentLevelCategory;
		});

		// Old buttons are destroyed before the new ones are made, so switching category leaves no
		// stale entries.
		for (int i = 0; i < levelButtons.Count; i++) {
			Destroy (levelButtons [i].gameObject);
		}

		levelButtons.Clear ();

		for (int i = 0; i < catLevels.Length; i++) {

			TimeAttackLevelButton button = Instantiate (levelSelectPrefab);
			button.transform.parent = levelSelectionParent;
			button.transform.localPosition = Vector3.down * buttonOffset * i;

			// The index is taken in the handler's full level list, not within the category, so a
			// level's predecessor can belong to another category. The level at index 0 gets no
			// predecessor and is always unlocked.
			int index = handler.GetLevelIndex (catLevels [i]);

			if (index > 0) {
				button.Setup (handler.levels [index], handler.levels [index - 1]);
			} else {
				button.Setup (handler.levels [0], null);
			}

			levelButtons.Add(button);
		}
	}

	void SwitchCategory (int direction) {

		// The cast back to LevelCategory assumes the enum values run from 0 to count−1 with no
		// gaps. For example, with four values, going left from 0 gives −1, which wraps to 3, and
		// going right from 3 gives 4, which wraps to 0.
		int currentIndex = (int)currentLevelCategory + direction;

		int lastElementIndex = Enum.GetValues (typeof(LevelCategory)).Length - 1;

		if (currentIndex < 0) {
			currentIndex = lastElementIndex;
		} else if (currentIndex > lastElementIndex) {
			currentIndex = 0;
		}

		currentLevelCategory = (LevelCategory)currentIndex;
		ShowLevels ();
	}

	void HandleRightModeOnClick () {
		SwitchCategory (1);
	}

	void HandleLeftModeOnClick () {
		SwitchCategory (-1);
	}
}
