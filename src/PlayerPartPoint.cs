/*
 * Links a body part type to the SpriteRenderer that draws that part.
 */
using UnityEngine;

[System.Serializable]
public class PlayerPartPoint 
{
    public CustomizeItem.PlayerPartType type;
    public SpriteRenderer PreviewPartSprite;
}
