/*
 * Fills one leaderboard row from a score entry: rank with a leading "#", user name, and the score
 * in seconds, passed through the optional formatter when one is given, with the background tinted
 * for a highlighted row. A null entry blanks all three texts and sets the background fully
 * transparent, leaving an empty slot.
 */
using UnityEngine;

public class LeaderboardScoreWidget : MonoBehaviour {

	[SerializeField]
	private tk2dBaseSprite bg;
	[SerializeField]
	private tk2dTextMesh positionTextMesh;
	[SerializeField]
	private tk2dTextMesh nameTextMesh;
	[SerializeField]
	private tk2dTextMesh scoreTextMesh;
	[SerializeField]
	private Color highlightColour;

	/// <summary>
	/// Background colour as set in the scene, captured in Awake so that a row that stops being
	/// highlighted goes back to it.
	/// </summary>
	private Color cachedColour;
	public void Awake () {
		cachedColour = bg.color;
	}

	public void SetData (Reign.LeaderboardScore data, bool highlight = false, System.Func<float, string> formatAction = null) {

		if (data == null) {
			positionTextMesh.text = string.Empty;
			nameTextMesh.text = string.Empty;
			scoreTextMesh.text = string.Empty;

			bg.color = Color.clear;

			return;
		}

		positionTextMesh.text = string.Format ("#{0}", data.rank);
		if (string.IsNullOrEmpty (data.UserName)) {
			nameTextMesh.text = "missing name";
		} else {
			nameTextMesh.text = data.UserName;
		}

		string scoreText = formatAction != null ? formatAction (data.GetScoreSeconds ()) : data.GetScoreSeconds ().ToString ();
		print ("Passing Score: " + data.GetScoreSeconds () + " : " + scoreText);
		scoreTextMesh.text = scoreText;

		if (highlight) {
			bg.color = highlightColour;
		} else {
			bg.color = cachedColour;
		}
	}
}
