using UnityEngine;

/// <summary>
/// The fighter part a market purchase sells; a purchase or restore records it in the account.
/// </summary>
public class PurchaseGameObject : MonoBehaviour
{
	public string SKU;

	public Sprite PartSprite;

	public CustomizeItem.PlayerPartType PartType;

	public void PurchaseSucceeded(string sku)
	{
		SKU = sku;
		SavePurchase();
	}

	public void PurchaseRestore()
	{
		SavePurchase();
	}

	private void SavePurchase()
	{
		AccountManager.Instance.PurchasedItemsNamesList[SKU] = new PurchaseSaveData(PartSprite.name, PartType);
	}
}
