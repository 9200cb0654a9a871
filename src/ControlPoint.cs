/*
 * Plain data holder that pairs a 2D position with a width.
 */
using UnityEngine;

public class ControlPoint
{
    public Vector2 position;
    public float width;

    public ControlPoint(float x, float y, float width)
    {
        position = new Vector2(x, y);
        this.width = width;
    }

}
