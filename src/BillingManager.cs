/*
 * Wraps OpenIAB billing for the Google store and passes its results on to the rest of the game.
 * Start initializes every PurchaseItem, then configures and starts OpenIAB, and marks items that
 * AccountManager has saved as bought. OpenIAB replies through static events hooked up in OnEnable.
 * Billing support triggers an inventory query. A successful purchase is consumed, announced
 * through isPurshadePurchaseSucceed and applied to matching GenericPurchaseItems, and a restore is
 * announced through isPurshadePurchaseRestored. Every step appends a line to
 * GUIManager.Instance.InfoLeble, so GUIManager must exist before any of these calls.
 */
using UnityEngine;
using UnityEngine.UI;
using OnePF;
using System.Collections.Generic;

public class BillingManager : MonoBehaviour 
{

	public delegate void PurchaseSucceededHeader(string itemSKU);

	/// <summary>
	/// Raised with the purchased SKU after the purchase is sent for consumption; it is null when
	/// nothing subscribes, so it is checked before each raise.
	/// </summary>
	public static event PurchaseSucceededHeader isPurshadePurchaseSucceed;

	public delegate void PurchaseRestoredHeader();

	public static event PurchaseRestoredHeader isPurshadePurchaseRestored;

	public const string SKU  = null;

	public static BillingManager Instance;

	


	public bool _isInitialized;
	
	/// <summary>
	/// Holds the last non-null inventory from a successful query and stays null until the query
	/// started by billingSupportedEvent answers.
	/// </summary>
	public Inventory _inventory;

	/// <summary>
	/// AllPurchaseItems is used only at startup, for Init and for restoring saved ownership, while
	/// only GenericPurchaseItems is updated when a purchase succeeds.
	/// </summary>
	public List<PurchaseItem> AllPurchaseItems= new List<PurchaseItem>();

	public List<PurchaseItem> GenericPurchaseItems= new List<PurchaseItem>();

	void Awake()
	{

		Instance = this;
	}
	// Use this for initialization

	void Start () 
	{
		// Items are initialized first so each SKU is mapped through OpenIAB.mapSku before
		// OpenIAB.init runs in InitOpenIAP.
		AllPurchaseItems.ForEach(item => item.Init());
		InitOpenIAP();

	}


	void InitOpenIAP()
	{

		string publicKey  =  "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	

		Options opt = new Options();
		
		// Timeouts are in milliseconds: 20000 gives the inventory check 20 s and 10000 gives store
		// discovery 10 s.
		opt.checkInventoryTimeoutMs = 20000;
		opt.discoveryTimeoutMs = 10000;

		opt.checkInventory = true;
		opt.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

		opt.storeKeys = new Dictionary<string, string> 
		{ { OpenIAB_Android.STORE_GOOGLE, publicKey } };
		
		opt.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
		
		OpenIAB.init(opt);


		// Marks as purchased every item whose SKU exactly matches a key in the saved purchase
		// list; if several items share a SKU, all of them are marked.
		foreach (KeyValuePair<string, PurchaseSaveData> item in AccountManager.Instance.PurchasedItemsNamesList)

			{
				for(int i =0; i < AllPurchaseItems.Count; i++)
				{
					PurchaseItem pI = AllPurchaseItems[i];
					if(pI.SKU == item.Key)
					{
						pI.IsPurchase = true;
					}

				}
			}

	
	}

	#region Events
	
	void OnEnable() 
	{
		// OpenIABEventManager events are static, so they are removed again in OnDestroy; otherwise
		// they would keep calling into a destroyed manager.
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
		OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;
	}

	void OnDestroy() 
	{
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
		OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
	}
	
	void restoreSucceededEvent ()
	{
		GUIManager.Instance.InfoLeble.text += "\nrestore all";
		if(isPurshadePurchaseRestored != null)
		{
			isPurshadePurchaseRestored();
		}

	}
	
	void transactionRestoredEvent (string sku)
	{

		GUIManager.Instance.InfoLeble.text += "\n" + sku;
	}

	#endregion
	

	/// <summary>
	/// Starts a one-time product purchase by SKU without the owned check that PurchaseItem makes;
	/// the result arrives in purchaseSucceededEvent or purchaseFailedEvent.
	/// </summary>
	public void PurshaseItem(string p)
	{
		GUIManager.Instance.InfoLeble.text += "\n PurshaseItem:" + p;
		OpenIAB.purchaseProduct (p);

	}
	#region Methods
	private bool VerifyDeveloperPayload(string developerPayload)
	{
		return true;
	}
	
	
	private void ProductDataReceived(Inventory inv)
	{
		List<Purchase> purchases = inv.GetAllPurchases ();
		for (int i = 0; i < purchases.Count; i++) 
		{
			OpenIAB.consumeProduct(purchases [i]);
		}
	}

	#endregion
	
	#region Events
	
	void billingSupportedEvent() 
	{

		// Supported billing is the only trigger for the inventory query; its answer comes back in
		// queryInventorySucceededEvent or queryInventoryFailedEvent.
		_isInitialized = true;
		OpenIAB.queryInventory ();
		GUIManager.Instance.InfoLeble.text += "\n  billingSupportedEvent";
		Debug.Log ("billingSupportedEvent");
	}

	void billingNotSupportedEvent(string error) 
	{
		
		Debug.Log("billingNotSupportedEvent: " + error);
		GUIManager.Instance.InfoLeble.text += "\n billingNotSupportedEvent:" + error;
	}

	void queryInventorySucceededEvent(Inventory inventory) 
	{

		Debug.Log ("queryInventorySucceededEvent: " + inventory);
		if (inventory != null) 
		{

			GUIManager.Instance.InfoLeble.text += "\n" + inventory.ToString ();
			List<Purchase> purchases = inventory.GetAllPurchases ();
			
			string sPurchases = string.Empty;
			// Purchases are joined without separators, for example purchases A and B give
			// "Inv:AInv:B".
			foreach (Purchase p in purchases) 
			{
				sPurchases += "Inv:" + p;
			}

			GUIManager.Instance.InfoLeble.text += "\n" + sPurchases;

		

			// A null inventory leaves the previously stored one in place.
			_inventory = inventory;
		}
	}
	
	void queryInventoryFailedEvent(string error) 
	{

		Debug.Log ("queryInventoryFailedEvent: " + error);
		GUIManager.Instance.InfoLeble.text += "\nqueryInventoryFailedEvent" + error;
	}
	
	void purchaseSucceededEvent(Purchase purchase) 
	{

		Debug.Log ("purchaseSucceededEvent: " + purchase);
		GUIManager.Instance.InfoLeble.text += "\nPURCHASED:" + purchase.ToString();

		// The purchase is consumed at once, so the store treats the SKU as buyable again; local
		// ownership is kept through IsPurchase instead.
		OpenIAB.consumeProduct (purchase);

		//  Event of Parent   
		if (isPurshadePurchaseSucceed != null) 
		{
			isPurshadePurchaseSucceed(purchase.Sku);
		}
		
		// Only GenericPurchaseItems are checked. A match is marked owned, so its button ignores
		// later clicks, and its game objects receive PurchaseSucceeded.
		foreach (PurchaseItem pu in GenericPurchaseItems) 
		{
			if (pu.SKU == purchase.Sku) 
			{
				pu.IsPurchase = true;
				pu.ApplyPurchaseToGameObjects();
			}
		}
	}
	
	void purchaseFailedEvent(int errorCode, string errorMessage) 
	{

		Debug.Log ("purchaseFailedEvent: " + errorMessage);
		GUIManager.Instance.InfoLeble.text += "\nPurchase Failed: " + errorMessage;
	}

	void consumePurchaseSucceededEvent(Purchase purchase) 
	{

		Debug.Log ("consumePurchaseSucceededEvent: " + purchase);
		GUIManager.Instance.InfoLeble.text += "\nCONSUMED: " + purchase.ToString ();
	
	}
	
	void consumePurchaseFailedEvent(string error) 
	{

		Debug.Log("consumePurchaseFailedEvent: " + error);
		GUIManager.Instance.InfoLeble.text += "\nConsume Failed: " + error;
	}
	#endregion
}
