/*
 * Runs a purchase dialog for one ad-free item through OpenIAB. Enabling the object resets the
 * panels to a connecting view, attaches the store event handlers and starts the store; disabling
 * detaches them and unbinds the service. Store callbacks then move the dialog either to the active
 * panel, which shows the price, or to a message panel with a continue button. A successful
 * purchase, a restore or a purchase already in the inventory marks the player ad-free, disables
 * ads and saves through GameManager.
 */
using UnityEngine;
using OnePF;

public class AdFreeDlg : MonoBehaviour {

	/// <summary>
	/// getprices means the dialog is still waiting on the store and the timeout is running; idle
	/// stops the timeout.
	/// </summary>
	private enum States{idle = 1, getprices = 2};
	public GameObject goSettingsAdFreeBtn;
	public GameObject goAdFreePrice;
	public GameObject goProcessing;
	public GameObject goActive;
	public GameObject goConnecting;
	public GameObject goNote;
	public GameObject goContinueBtn;
	public GameObject goRestoreBtn;

	private States state;
	/// <summary>
	/// Set only by SubscribeIABEvents, so UnSubscribeIABEvents removes the handlers only after they
	/// were attached.
	/// </summary>
	private bool subscribedEvents;
	private float progressTimer;
	/// <summary>
	/// Seconds spent in getprices before giving up: with 20, the failure message appears once 20
	/// seconds of frame time have accumulated.
	/// </summary>
	public float connectingTimeout = 20f;

	// Use this for initialization
	void OnEnable () {
		goRestoreBtn.SetActive(false);
		state = States.getprices;
		goActive.SetActive(false);
		goProcessing.SetActive(false);
		goContinueBtn.SetActive(false);
		goConnecting.SetActive(true);
		progressTimer = 0f;
		// Handlers are attached before InitStore so events raised once the store starts are not
		// missed.
		SubscribeIABEvents();
		InitStore();
	}
	void OnDisable() {
		UnSubscribeIABEvents();
		OpenIAB.unbindService();
	}
	// Update is called once per frame
	void Update () {
		if (state == States.getprices) {
			progressTimer += Time.deltaTime;
			// SetProgressState sets the state to idle, so the timeout message is shown only once.
			if (progressTimer > connectingTimeout) {
				state = States.idle;
				SetProgressState("Unable to connect internet.\nPlease try again!", true);
			}
		}	
	}

	private void InitStore() {
		// You have to add mapping or all SKU in setup
		OpenIAB.mapSku("sku_ad_free", OpenIAB_Android.STORE_GOOGLE, "grandparally_ad_free");
		OpenIAB.mapSku("sku_ad_free", OpenIAB_iOS.STORE, "grandparally_ad_free");
		OpenIAB.mapSku("sku_ad_free", OpenIAB_Android.STORE_AMAZON, "amazon_grandparally_ad_free");
		
		Options options = new Options();
		// Inventory is not loaded during init; HandlebillingSupportedEvent queries it explicitly.
		options.checkInventory = false;
		options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
		options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, GameManager.Instance.Key());

		// Transmit options and start the service
		OpenIAB.init(options);
	}

	private void SubscribeIABEvents() {
		subscribedEvents = true;
		OpenIABEventManager.billingSupportedEvent += HandlebillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += HandlebillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += HandlequeryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += HandlequeryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += HandlepurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += HandlepurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += HandleconsumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += HandleconsumePurchaseFailedEvent;
		OpenIABEventManager.transactionRestoredEvent += HandletransactionRestoredEvent;
		OpenIABEventManager.restoreFailedEvent += HandlerestoreFailedEvent;
	}

	void HandlerestoreFailedEvent (string obj)
	{
		SetProgressState("Restore failed!\nPlease try again!", true);
	}
	void HandletransactionRestoredEvent (string obj)
	{
		// The restore event carries only a string, so both the store id and the internal id are
		// accepted; any other id is ignored.
		if ((obj == "grandparally_ad_free") || (obj == "sku_ad_free")) {
			GameManager.Instance.gamePrefs.Player.SetAdFree(true);
			GameManager.Instance.DisableAds();	
			GameManager.Instance.Save();
			goSettingsAdFreeBtn.SetActive(false);
			SetProgressState("Restore succeeded.\nThank you!", true);
		}
	}

	private void UnSubscribeIABEvents() {
		if(subscribedEvents) {
			OpenIABEventManager.billingSupportedEvent -= HandlebillingSupportedEvent;
			OpenIABEventManager.billingNotSupportedEvent -= HandlebillingNotSupportedEvent;
			OpenIABEventManager.queryInventorySucceededEvent -= HandlequeryInventorySucceededEvent;
			OpenIABEventManager.queryInventoryFailedEvent -= HandlequeryInventoryFailedEvent;
			OpenIABEventManager.purchaseSucceededEvent -= HandlepurchaseSucceededEvent;
			OpenIABEventManager.purchaseFailedEvent -= HandlepurchaseFailedEvent;
			OpenIABEventManager.consumePurchaseSucceededEvent -= HandleconsumePurchaseSucceededEvent;
			OpenIABEventManager.consumePurchaseFailedEvent -= HandleconsumePurchaseFailedEvent;
			OpenIABEventManager.transactionRestoredEvent -= HandletransactionRestoredEvent;
			OpenIABEventManager.restoreFailedEvent -= HandlerestoreFailedEvent;

			
			subscribedEvents = false;
		}
	}

	/// <summary>
	/// Returns an empty string when the store has no details for the item, so the price text is
	/// blanked instead of failing.
	/// </summary>
	string UpdatePriceString(SkuDetails sd) {
		if (sd != null) {
			return sd.Price;
		}
		return string.Empty;
	}

	/// <summary>
	/// Consume events are subscribed but have no effect here.
	/// </summary>
	void HandleconsumePurchaseFailedEvent (string obj)
	{
	}

	void HandleconsumePurchaseSucceededEvent (OnePF.Purchase obj)
	{
	}

	void HandlepurchaseFailedEvent (int arg1, string arg2)
	{
		SetProgressState("Unable to make purchase.\nPlease try again", true);
	}

	void HandlepurchaseSucceededEvent (OnePF.Purchase obj)
	{
		// Only the internal ad-free id is handled; any other SKU leaves the dialog as it is.
		switch (obj.Sku) {
		case "sku_ad_free":
			GameManager.Instance.gamePrefs.Player.SetAdFree(true);
			GameManager.Instance.DisableAds();	
			GameManager.Instance.Save();
			goSettingsAdFreeBtn.SetActive(false);
			SetProgressState("Purchase succeeded.\nThank you!", true);
			break;
		}
	}

	void HandlequeryInventoryFailedEvent (string obj)
	{
		SetProgressState("Unable to connect store.\nPlease try again", true);
	}

	void HandlequeryInventorySucceededEvent (OnePF.Inventory obj)
	{
		goAdFreePrice.GetComponent<TextMesh>().text = UpdatePriceString(obj.GetSkuDetails("sku_ad_free"));
		
		// A purchase already present in the inventory grants ad-free without a new purchase.
		OnePF.Purchase p1 = obj.GetPurchase("sku_ad_free");
		if (p1 != null) {
			GameManager.Instance.gamePrefs.Player.SetAdFree(true);
			GameManager.Instance.DisableAds();	
			GameManager.Instance.Save();
			goSettingsAdFreeBtn.SetActive(false);
			SetProgressState("Already Purchased.\nThank you!", true);
			return;
		}

		SetActiveState();
		return;
	}

	private void SetActiveState()
	{
		state = States.idle;
		goConnecting.SetActive(false);	
		goProcessing.SetActive(false);
		goActive.SetActive(true);

	}

	/// <summary>
	/// Hides the connecting and active panels, shows the message panel with str, and shows the
	/// continue button only when btn is true; every caller passes true.
	/// </summary>
	private void SetProgressState(string str, bool btn)
	{
		state = States.idle;
		goConnecting.SetActive(false);	
		goActive.SetActive(false);
		goProcessing.SetActive(true);
		if (btn) {
			goContinueBtn.SetActive(true);
		} else {
			goContinueBtn.SetActive(false);
		}
		goNote.GetComponent<TextMesh>().text = str;
	}

	void HandlebillingNotSupportedEvent (string obj)
	{
		SetProgressState("Sorry!\nBilling is not supported!", true);
	}

	void HandlebillingSupportedEvent ()
	{
		OpenIAB.queryInventory(new string[] { "sku_ad_free" });
		// Off Android, the active panel is shown straight away; on Android it waits for
		// HandlequeryInventorySucceededEvent to call SetActiveState.
		if (Application.platform != RuntimePlatform.Android) {
		state = States.idle;
		goConnecting.SetActive(false);	
		goProcessing.SetActive(false);
		goActive.SetActive(true);
		}
	}

}
