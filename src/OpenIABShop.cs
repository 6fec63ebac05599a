using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// In-app shop of the main menu, over the OpenIAB billing library. Products as in
/// MainMenu.MenuShopArticle: 1 small energy, 2 big energy, 3 FX 2000, 4 FX 2000 with big energy,
/// 5 Gold Edition.
/// </summary>
public class OpenIABShop : MonoBehaviour
{
	public bool shopOpenIAB;	// use in-app billing rather than the web order
	public int shopStatus;		// 1 when the store is ready

	private string[] sku = new string[] { string.Empty, "energy_small", "energy_big", "ship_fx2000", "ship_fx2000_energy", "gold_edition" };
	private List<int> purchases = new List<int>();	// held by the store, not yet delivered

	void OnEnable ()
	{
		OpenIABEventManager.billingSupportedEvent += BillingSupported;
		OpenIABEventManager.purchaseSucceededEvent += PurchaseHeld;
		OpenIABEventManager.queryInventorySucceededEvent += InventoryReceived;
	}

	void OnDisable ()
	{
		OpenIABEventManager.billingSupportedEvent -= BillingSupported;
		OpenIABEventManager.purchaseSucceededEvent -= PurchaseHeld;
		OpenIABEventManager.queryInventorySucceededEvent -= InventoryReceived;
	}

	public void shopInit ()
	{
		shopStatus = 0;
		OpenIAB.init ();
	}

	public void shopPurchase (int product)
	{
		OpenIAB.purchaseProduct (sku [product]);
	}

	/// <summary>
	/// Product 1-5 of a purchase the store holds and the game has not yet delivered, else 0. The
	/// energy packages are consumed at the store once handed out.
	/// </summary>
	public int shopCheckPurchase ()
	{
		if (purchases.Count == 0) {
			return 0;
		}
		int product = purchases [0];
		purchases.RemoveAt (0);
		if (product < 3) {
			OpenIAB.consumeProduct (sku [product]);
		}
		return product;
	}

	void BillingSupported ()
	{
		shopStatus = 1;
		OpenIAB.queryInventory ();	// purchases from before a reboot
	}

	void InventoryReceived (string[] skus)
	{
		foreach (string held in skus) {
			PurchaseHeld (held);
		}
	}

	void PurchaseHeld (string held)
	{
		int product = Array.IndexOf (sku, held);
		if (product > 0 && !purchases.Contains (product)) {
			purchases.Add (product);
		}
	}
}
