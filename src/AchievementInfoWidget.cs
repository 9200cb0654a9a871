/*
 * Shows one achievement's title, description and difficulty sprite with a progress overlay, and
 * can play a list of achievements one after another as unlock popups. SetData fills the text and
 * picks a sprite from the difficulty tags. SetProgress tints the background and clips a cover
 * sprite to match the percentage. The sequence coroutine calls both for each entry at 100 percent
 * and plays the "Popped" tween fetched in Awake, so Awake must have run before a sequence starts.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class AchievementInfoWidget : MonoBehaviour {
	[SerializeField] GameObject uiParent;
	[SerializeField] tk2dTextMesh titleMesh;
	[SerializeField] tk2dTextMesh descriptionMesh;
	[SerializeField] tk2dTextMesh percentageMesh;
	[SerializeField] tk2dSprite achievementSprite;
	[SerializeField] tk2dClippedSprite coverSprite;
	[SerializeField] tk2dBaseSprite bgSprite;
	[SerializeField] Color bgDeactivatedColour;
	[SerializeField] Color bgActivatedColour;
	[SerializeField] float multipleDisplayTime = 4f;
	[SerializeField] float multipleDisplayPause = 1f;
	[SerializeField] string easySpriteName;
	[SerializeField] string mediumSpriteName;
	[SerializeField] string hardSpriteName;

	public string achievementName {get; private set;}
	iTweenEvent achievedTween;
	
	public void Awake () {
		// Looked up once here and replayed for every achievement in the display sequence.
		achievedTween = iTweenEvent.GetEvent (achievementSprite.gameObject, "Popped");
	}

	IEnumerator Test () {
		// Waits five seconds, then runs the popup sequence over every achievement definition the
		// manager returns.
		yield return new WaitForSeconds (5f);
		StartCoroutine (MultipleAchievementDisplay (Singleton<AchievementsManager>.Instance.GetAchievementDefinitions ().ToList ()));
	}

	public void SetData (AchievementInfo info) {
		achievementName = info.name;
		titleMesh.text = info.niceName;
		descriptionMesh.text = info.description;

		// Set the sprite based on difficulty
		string spriteName = easySpriteName;
		if (info.tags.Contains ("easy")) {
			spriteName = easySpriteName;
		} else if (info.tags.Contains ("medium")) {
			spriteName = mediumSpriteName;
		} else if (info.tags.Contains ("hard")) {
			spriteName = hardSpriteName;
		}
		achievementSprite.SetSprite(spriteName);
		// The cover uses the same image so that SetProgress can reveal it by clipping.
		coverSprite.SetSprite (spriteName);
	}

	public void SetProgress (float percentComplete) {
		// Exact float comparison, so only a value of exactly 100 gets the activated colour.
		bgSprite.color = percentComplete == 100f ? bgActivatedColour : bgDeactivatedColour;
		// The top edge is lowered by the percentage, e.g. 25 gives a clip corner of (1, 0.75).
		coverSprite.clipTopRight = new Vector2 (1f, 1f - (percentComplete * 0.01f));

		// The label is hidden at both ends of the range, and otherwise shows the raw value, e.g.
		// 42.5 becomes "42.5%".
		if (percentComplete == 0f || percentComplete == 100f) {
			percentageMesh.text = string.Empty;
		} else {
			percentageMesh.text = string.Format ("{0}%", percentComplete);
		}
	}

	/// <summary>
	/// Each entry stays visible for multipleDisplayTime and is then hidden for
	/// multipleDisplayPause, so with the defaults three achievements take 15 seconds.
	/// </summary>
	IEnumerator MultipleAchievementDisplay (List<AchievementInfo> achievements) {
		for (int i = 0; i < achievements.Count; i++) {
			uiParent.SetActive (true);
			SetData (achievements [i]);
			SetProgress (100f);
			achievedTween.Play ();
			yield return new WaitForSeconds (multipleDisplayTime);
			uiParent.SetActive (false);
			yield return new WaitForSeconds (multipleDisplayPause);
		}
	}

	public void ShowMultipleAchievements (List<AchievementInfo> achievements) {
		StartCoroutine (MultipleAchievementDisplay (achievements));
	}
}
