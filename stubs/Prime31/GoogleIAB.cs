// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): nothing is ever paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
	public string productId, title, description, price;
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;
}

// Billing is there and lists the products asked for, but a purchase fails as unpaid unless a test has called TestGrantNextPurchase.
public static class GoogleIAB
{
	static bool grantNext;
	static List<GooglePurchase> owned = new List<GooglePurchase>();

	// Test hook (never called by the game or the host): the next purchase succeeds.
	public static void TestGrantNextPurchase()
	{
		grantNext = true;
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	// Answers with the products asked for (no price) and the purchases not yet consumed.
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string s in skus)
		{
			infos.Add(new GoogleSkuInfo { productId = s, title = s, description = s, price = "-" });
		}
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(owned), infos);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		bool paid = grantNext;
		grantNext = false;
		Player.Print("Purchase asked: " + sku + (paid ? " (granted by test)" : " (not paid)"));
		if (!paid)
		{
			GoogleIABManager.purchaseFailedEvent?.Invoke("not paid");
			return;
		}
		GooglePurchase p = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		owned.Add(p);
		GoogleIABManager.purchaseSucceededEvent?.Invoke(p);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = owned.Find(o => o.productId == sku);
		if (p == null)
		{
			GoogleIABManager.consumePurchaseFailedEvent?.Invoke("not owned: " + sku);
			return;
		}
		owned.Remove(p);
		GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(p);
	}
}
