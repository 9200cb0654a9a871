/*
 * Every frame, forces a tk2d sprite's scale to setScale, assigning only when a component differs
 * so an unchanged scale is left alone.
 */
using UnityEngine;

public class tkSpriteScaleHelper : MonoBehaviour
{
    public tk2dSprite sprite;
    public Vector2 setScale;

    private void Awake()
    {
        if (sprite == null)
            sprite = GetComponent<tk2dSprite>();
    }

    public void Update ()
    {
        if (sprite.scale.x != setScale.x || sprite.scale.y != setScale.y)
        {
            sprite.scale = setScale;
        }
    }
}
