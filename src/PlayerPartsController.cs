/*
 * Keeps the player's part renderers and fills them with sprites. LoadPlayerParts copies this
 * player's pre-game preview choices by part type, and SetPlayerPartSprite sets the sprite and
 * transparency for one type directly.
 */
using Game;

using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerPartsController : MonoBehaviour
{
    [Space(10)]
    public PrepareToGameManager PrepareToGameManager;

    public System.Collections.Generic.List<PlayerPartPoint> AllPartsPoints = new System.Collections.Generic.List<PlayerPartPoint>();
    private System.Collections.Generic.List<PrevievPartPoint> PlayerPreviewPartsPoints = new System.Collections.Generic.List<PrevievPartPoint>();

    void Start()
    {
        
    }

    public void LoadPlayerParts()
    {
        // Index 1 takes Player1's preview points; any other index takes Player2's.
        int playerIndex = GetComponent<Player>().PlayerIndex;
        if (playerIndex == 1)
        {
            // AddRange appends, so calling LoadPlayerParts again adds the points a second time
            // instead of replacing them.
            PlayerPreviewPartsPoints.AddRange(PrepareToGameManager.Player1PartsPoints);
        }
        else
        {
            PlayerPreviewPartsPoints.AddRange(PrepareToGameManager.Player2PartsPoints);
        }

        if (PlayerPreviewPartsPoints.Count > 0)
        {
            for (int i = 0; i < AllPartsPoints.Count; i++)
            {
                PlayerPartPoint bodyPart = AllPartsPoints[i];
                for (int j = 0; j < PlayerPreviewPartsPoints.Count; j++)
                {
                    PrevievPartPoint partPoint = PlayerPreviewPartsPoints[j];
                    // When several preview points share a type, the last one in the list sets the
                    // sprite.
                    if (bodyPart.type == partPoint.type)
                    {
                        bodyPart.PreviewPartSprite.sprite = partPoint.PreviewPartImage.sprite;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every part point of the given type gets the sprite and alpha; for example, alpha 0.5 draws
    /// it half transparent, and the default 1 draws it fully opaque.
    /// </summary>
    public void SetPlayerPartSprite(CustomizeItem.PlayerPartType playerPartType, MarketItem.MarketItemType marketItemType, Sprite targetSprite, float alpha = 1)
    {
        for (int i = 0; i < AllPartsPoints.Count; i++)
        {
            var bodyPart = AllPartsPoints[i];
            if (bodyPart.type == playerPartType)
            {
                bodyPart.PreviewPartSprite.sprite = targetSprite;
                Color c = bodyPart.PreviewPartSprite.color;
                c.a = alpha;
                bodyPart.PreviewPartSprite.color = c;
            }
        }
    }
}
