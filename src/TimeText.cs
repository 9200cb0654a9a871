/*
 * Shows a time in seconds as minutes, seconds and hundredths across three text meshes, and can
 * recolour every child text mesh.
 */
using UnityEngine;

public class TimeText : MonoBehaviour {
    [SerializeField] tk2dTextMesh minutesTextMesh;
    [SerializeField] tk2dTextMesh secondsTextMesh;
    [SerializeField] tk2dTextMesh millisecondsTextMesh;
    tk2dTextMesh[] textMeshes;
    Color defaultColour;

    void Awake () {
        textMeshes = GetComponentsInChildren<tk2dTextMesh>();
        // The first child's colour is kept as the default that ResetColour restores.
        defaultColour = textMeshes[0].color;
    }

    public void SetColour (Color colour) {
        foreach (tk2dTextMesh tm in textMeshes) {
            tm.color = colour;
        }
    }

    public void ResetColour () {
        SetColour(defaultColour);
    }

    public void SetTime (float time) {
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);
        minutesTextMesh.text = string.Format("{0:D2}", t.Minutes);
        secondsTextMesh.text = string.Format("{0:D2}", t.Seconds);
        // Milliseconds are shown as hundredths: 1.234 seconds gives 234 ms, which becomes 23.4 and
        // displays as 23.
        millisecondsTextMesh.text = string.Format("{0:00}", Mathf.Clamp(t.Milliseconds * 0.1f, 0f, 99f));
    }
}
