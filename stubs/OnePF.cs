// Stand-in for OnePF's OpenIAB, the in-app billing plug-in, and for the store behind it; neither is
// rebuilt here. It plays the billing service through OpenIABEventManager's events, at once. It answers
// unpaid: a purchase fails unless a test's own call to OpenIAB.payForTests has made it pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public enum OptionsVerifyMode { VERIFY_EVERYTHING }

	public class Options
	{
		public bool checkInventory = true;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class Purchase
	{
		public string Sku;
		public string DeveloperPayload;
	}

	public class Inventory
	{
		readonly Dictionary<string, Purchase> purchases;
		internal Inventory(Dictionary<string, Purchase> purchases) { this.purchases = purchases; }
		public Purchase GetPurchase(string sku) { return purchases.GetValueOrDefault(sku); }
	}

	public static class OpenIABEventManager
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<Purchase> purchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
		public static Action<Purchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;
		public static Action<string> transactionRestoredEvent;
		public static Action restoreSucceededEvent;
		public static Action<string> restoreFailedEvent;
	}

	public static class OpenIAB
	{
		// the purchases the player owns and has not consumed yet, by SKU
		static readonly Dictionary<string, Purchase> owned = new Dictionary<string, Purchase>();
		static bool pays;

		// only a test calls this: it makes the store take the player's money, or stop taking it
		public static void payForTests(bool pay) { pays = pay; }

		// the stand-in sells each SKU under its own name in every store
		public static void mapSku(string sku, string storeName, string storeSku) { }

		public static void init(Options options) { OpenIABEventManager.billingSupportedEvent?.Invoke(); }

		public static void queryInventory(string[] skus)
		{
			OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory(owned.Where(p => skus.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!pays)
			{
				OpenIABEventManager.purchaseFailedEvent?.Invoke(1, "The purchase was not paid.");
				return;
			}
			owned[sku] = new Purchase { Sku = sku, DeveloperPayload = developerPayload };
			OpenIABEventManager.purchaseSucceededEvent?.Invoke(owned[sku]);
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (owned.Remove(purchase.Sku))
				OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke(purchase);
			else
				OpenIABEventManager.consumePurchaseFailedEvent?.Invoke("The item is not owned.");
		}
	}
}
