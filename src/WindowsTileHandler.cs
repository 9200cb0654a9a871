/*
 * Stores an Inspector-editable format string with score and mode placeholders.
 */
using UnityEngine;

public class WindowsTileHandler : MonoBehaviour {
	[SerializeField] string scoreTaunt = "you scored {0} in {1} mode! Beat it?";
}
