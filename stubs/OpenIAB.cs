// Stand-in for the OpenIAB (OnePF) in-app billing plug-in: one local store, no network.
// init reports billing supported; queryInventory reports what is owned; a purchase answers unpaid
// unless a test called MarkPaid for that SKU; consumeProduct removes an owned purchase.
// Every event fires synchronously inside the call that causes it.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public enum OptionsVerifyMode { VERIFY_EVERYTHING }

	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public class Purchase
	{
		public string Sku;

		public override string ToString()
		{
			return "Purchase(" + Sku + ")";
		}
	}

	public class Inventory
	{
		private readonly List<Purchase> purchases;

		public Inventory(List<Purchase> purchases)
		{
			this.purchases = purchases;
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(purchases);
		}

		public override string ToString()
		{
			List<string> skus = purchases.ConvertAll(p => p.Sku);
			return "Inventory: " + purchases.Count + " purchase(s) [" + string.Join(", ", skus) + "]";
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action restoreSucceededEvent;
		public static event Action<string> transactionRestoredEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void QueryInventorySucceeded(Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
		internal static void PurchaseSucceeded(Purchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
		internal static void PurchaseFailed(int errorCode, string message) { purchaseFailedEvent?.Invoke(errorCode, message); }
		internal static void ConsumeSucceeded(Purchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
		internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
	}

	public static class OpenIAB
	{
		private static readonly List<Purchase> owned = new List<Purchase>();
		private static readonly HashSet<string> paid = new HashSet<string>();

		public static void init(Options options)
		{
			// The options, including the timeouts, store keys and verify mode, are ignored here.
			// The real plug-in uses them to pick and check a store, and reports the result later
			// through its events.
			OpenIABEventManager.BillingSupported();
		}

		// The stand-in has one store, so SKUs are used as they are.
		public static void mapSku(string sku, string storeName, string storeSku)
		{
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (paid.Remove(sku))
			{
				Purchase purchase = new Purchase { Sku = sku };
				owned.Add(purchase);
				OpenIABEventManager.PurchaseSucceeded(purchase);
			}
			else
			{
				OpenIABEventManager.PurchaseFailed(1, "Purchase of " + sku + " is unpaid");
			}
		}

		public static void purchaseSubscription(string sku, string developerPayload = "")
		{
			UnityEngine.Debug.Log("OpenIAB: subscription purchase of " + sku);
			purchaseProduct(sku, developerPayload);
		}

		public static void queryInventory()
		{
			OpenIABEventManager.QueryInventorySucceeded(new Inventory(new List<Purchase>(owned)));
		}

		public static void consumeProduct(Purchase purchase)
		{
			Purchase found = owned.Find(p => p.Sku == purchase.Sku);
			if (found != null)
			{
				owned.Remove(found);
				OpenIABEventManager.ConsumeSucceeded(purchase);
			}
			else
			{
				OpenIABEventManager.ConsumeFailed("Purchase of " + purchase.Sku + " is not owned");
			}
		}

		// Test-only: the next purchase of this SKU is paid.
		public static void MarkPaid(string sku)
		{
			paid.Add(sku);
		}

		// Test-only: forgets owned and paid SKUs.
		public static void Reset()
		{
			owned.Clear();
			paid.Clear();
		}
	}
}
