// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): nothing is ever paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased }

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

// Billing is there and lists the products asked for; no purchase is ever paid.
public static class GoogleIAB
{
	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	// Answers with the products asked for (no price) and no purchases.
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string s in skus)
		{
			infos.Add(new GoogleSkuInfo { productId = s, title = s, description = s, price = "-" });
		}
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), infos);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		Player.Print("Purchase asked: " + sku + " (not paid)");
		GoogleIABManager.purchaseFailedEvent?.Invoke("not paid");
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.consumePurchaseFailedEvent?.Invoke("not owned: " + sku);
	}
}
