/*
 * Draws four fixed polylines once at startup with Vectrosity, each two pixels wide, continuous and
 * with welded joins, placed from the current screen size.
 */
using UnityEngine;
using Vectrosity;

public class LineTest : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector and shared by all four lines.
    /// </summary>
    [SerializeField]
    private Material
        testMaterial;

    // Use this for initialization
    private void Start()
    {
        // Screen.width / 2 is integer division, so on a 1920-wide screen the middle point lands at
        // x = 960 + 50 = 1010.
        var points = new[] { new Vector2(0f, 0f), new Vector2((Screen.width / 2) + 50, Screen.height / 2), new Vector2(0f, Screen.height) };
        var vectorLine = new VectorLine("diagonal", points, testMaterial, 2f, LineType.Continuous, Joins.Weld);
        vectorLine.Draw();
        // The last point repeats the first to close the rectangle.
        points = new[] { new Vector2(20f, (Screen.height / 2)), new Vector2(20, Screen.height - 20), new Vector2(Screen.width - 20, Screen.height - 20), new Vector2(Screen.width - 20, Screen.height / 2), new Vector2(20f, (Screen.height / 2)) };
        vectorLine = new VectorLine("topRect", points, testMaterial, 2f, LineType.Continuous, Joins.Weld);
        vectorLine.Draw();
        points = new[] { new Vector2(20f, (Screen.height / 2)), new Vector2(20, 20), new Vector2(Screen.width / 2, 20), new Vector2(Screen.width / 2, Screen.height / 2), new Vector2(20f, (Screen.height / 2)) };
        vectorLine = new VectorLine("BottomRect", points, testMaterial, 2f, LineType.Continuous, Joins.Weld);
        vectorLine.Draw();
        // The third point steps back 100 pixels along the same row, so the line doubles back over
        // its own last segment.
        points = new[] { new Vector2(20f, 50f), new Vector2(Screen.width - 20, 50f), new Vector2(Screen.width - 120, 50f) };
        vectorLine = new VectorLine("overlapself", points, testMaterial, 2f, LineType.Continuous, Joins.Weld);
        vectorLine.Draw();
    }
}
