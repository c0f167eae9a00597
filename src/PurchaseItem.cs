/*
 * Describes one purchasable SKU: its button, its type and whether it is owned, plus the game
 * objects that react to a purchase or restore. Init maps the SKU for the Google store and wires
 * the button to start the matching OpenIAB purchase unless the item is already owned.
 * BillingManager later marks ownership and calls ApplyPurchaseToGameObjects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using OnePF;

[System.Serializable]
public class PurchaseItem
{
	public string SKU;

	public Button PurchaseButton;

	public PurchaseItemType ItemType;

	public bool IsPurchase;

	

	public List<PurchaseGameObject> PurchaseObjects = new List<PurchaseGameObject>();

	/// <summary>
	/// A null purchaseObject leaves PurchaseObjects empty; the constructor already calls Init, so
	/// an item built this way is mapped and wired at construction.
	/// </summary>
	public PurchaseItem(string sku, Button purchaseButton, PurchaseItemType itemType, bool isPurchase, PurchaseGameObject purchaseObject = null)
	{
		SKU  = sku;

		PurchaseButton = purchaseButton;

		if (purchaseObject != null)
		{
			PurchaseObjects.Add(purchaseObject);
		
		}

		ItemType = itemType;

		IsPurchase = isPurchase;

		Init();

	}




	/// <summary>
	/// Each call adds another button listener, so one click triggers as many purchase attempts as
	/// Init has run.
	/// </summary>
	public void Init()
	{
		GUIManager.Instance.InfoLeble.text += "\nInit:" + SKU;
		// The SKU is mapped to itself for the Google store.
		OpenIAB.mapSku(SKU,OpenIAB_Android.STORE_GOOGLE, SKU);

		PurchaseButton.onClick.AddListener (delegate 
		                                    {
			BeginPurchaseItem();
		});

	}

	private void BeginPurchaseItem()
	{
		// Owned items ignore clicks; otherwise ItemType chooses a one-time product purchase or a
		// subscription, and any other enum value does nothing.
		if (IsPurchase == false) 
		{
			switch (ItemType) 
			{

				case PurchaseItemType.Product:

				if (IsPurchase == false) 
				{
					GUIManager.Instance.InfoLeble.text += "\nOpenIAB.purchaseProduct:" + SKU;
					OpenIAB.purchaseProduct (SKU);
				} else
				{
					GUIManager.Instance.InfoLeble.text += "\n IsPurchase -> OpenIAB.purchaseProduct:" + SKU;

				}
				break;
				case PurchaseItemType.Subscription:

				if (IsPurchase == false) 
				{
					GUIManager.Instance.InfoLeble.text += "\nOpenIAB.purchaseSubscription:" + SKU;
					OpenIAB.purchaseSubscription (SKU);

				} else
				{
					GUIManager.Instance.InfoLeble.text += "\n IsTPurchase -> OpenIAB.purchaseSubscription:" + SKU;

				}
				break;


			}
		}
	}

	public void ApplyPurchaseToGameObjects()
	{
		foreach(PurchaseGameObject purchaseObject in PurchaseObjects)
		{
			purchaseObject.PurchaseSucceeded(SKU);

		}

	}

	public void RestorePurchaseToGameObjects()
	{
		foreach(PurchaseGameObject purchaseObject in PurchaseObjects)
		{
			purchaseObject.PurchaseRestore();
			
		}
		
	}

	public enum PurchaseItemType
	{
		Product = 0,
		Subscription = 1
	}

}
