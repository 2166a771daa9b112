/*
 * Buys store items and reports each outcome through HomeGUI's shop note. Awake publishes the
 * instance for other scripts. PurchaseItem subscribes to the store's success and failure events
 * before asking for the purchase, and each handler unsubscribes both before acting.
 */
using UnityEngine;
using OnePF;

/// <summary>
/// Buys items through the store and shows each outcome with HomeGUI's shop note. Buying
/// sku_ad_free grants ad-free as the store dialog does.
/// </summary>
public class ShopManager : MonoBehaviour {

	private static ShopManager _instance = null;

	public static ShopManager Instance {
		get { return _instance; }
	}

	public HomeGUI homeGUI;
	public GameObject goSettingsAdFreeBtn;

	void Awake() {
		_instance = this;
	}

	public void PurchaseItem(string sku) {
		// Handlers are attached before the request, since the store may answer before
		// purchaseProduct returns.
		OpenIABEventManager.purchaseSucceededEvent += HandlePurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += HandlePurchaseFailed;
		OpenIAB.purchaseProduct(sku, string.Empty);
	}

	void UnSubscribe() {
		OpenIABEventManager.purchaseSucceededEvent -= HandlePurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= HandlePurchaseFailed;
	}

	void HandlePurchaseSucceeded(Purchase purchase) {
		// Both handlers come off at once, so repeated purchases do not stack handlers or answer
		// twice.
		UnSubscribe();

		if(purchase.Sku == "sku_ad_free") {
			GameManager.Instance.gamePrefs.Player.SetAdFree(true);
			GameManager.Instance.DisableAds();
			GameManager.Instance.Save();
			goSettingsAdFreeBtn.SetActive(false);
		}
		homeGUI.OpenShopNote("Purchase succeeded.\nThank you!");
	}

	void HandlePurchaseFailed(int code, string message) {
		UnSubscribe();
		homeGUI.OpenShopNote("Unable to make purchase.\nPlease try again");
	}
}
