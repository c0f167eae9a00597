/*
 * Builds the pool of sprites each body part can take and hands out random picks. Awake publishes
 * the instance. Start loads every sprite under Resources Player/Market, then for each saved
 * purchase appends the sprite named by it to every CustomizeItem of that purchase's part type.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCumtomizeManager : MonoBehaviour
{
    public static PlayerCumtomizeManager Instance;
    public List<CustomizeItem> AllCustomizeItems = new List<CustomizeItem>();

    public List<Sprite> AllMarketPlayerSpritesList;

    Dictionary<string, PurchaseSaveData> purchasedItemsNamesList = new Dictionary<string, PurchaseSaveData>();
    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

        Sprite[] allSprites = Resources.LoadAll<Sprite>("Player/Market");
        // Replaces any list assigned in the inspector with the loaded sprites.
        AllMarketPlayerSpritesList = new List<Sprite>(allSprites);

        if (AccountManager.Instance)
        {
            // When no AccountManager exists, the dictionary stays empty and no purchase is added.
            purchasedItemsNamesList = new Dictionary<string, PurchaseSaveData>(AccountManager.Instance.PurchasedItemsNamesList);
        }

        foreach (KeyValuePair<string, PurchaseSaveData> purchase in purchasedItemsNamesList)
        {
            foreach (CustomizeItem item in AllCustomizeItems)
            {
                if (purchase.Value.PurchasePartType == item.PartType)
                {
                    // A purchase whose name matches no loaded sprite adds nothing.
                    Sprite itemNew = GetItemSpriteByName(purchase.Value.PurchaseName);
                    if (itemNew != null)
                    {
                        item.PartSpritesList.Add(itemNew);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Returns the first sprite with exactly this name, or null.
    /// </summary>
    private Sprite GetItemSpriteByName(string spriteName)
    {
        foreach (Sprite item in AllMarketPlayerSpritesList)
        {
            if (item.name == spriteName)
            {
                return item;
            }
        }
        return null;
    }

    public Sprite GetCustomizeRandItem(CustomizeItem.PlayerPartType partType)
    {
        Sprite outSprite = null;

        foreach (CustomizeItem item in AllCustomizeItems)
        {
            // Only the first item of the given type is used; null comes back when no item matches.
            if (item.PartType == partType)
            {
                int rand = Random.Range(0, item.PartSpritesList.Count);
                outSprite = item.PartSpritesList[rand];
                break;
            }
        }
        return outSprite;
    }

}
