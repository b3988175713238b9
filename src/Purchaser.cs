/*
 * Wraps Unity IAP for the game. A persistent singleton registers the store products, starts
 * purchases after an internet check, validates receipts, and turns each confirmed product into
 * saved unlocks, currency or DLC flags. Purchase state lives in the profile's purchases record,
 * which is assigned only when the saves manager reports a loaded profile, so members that read it
 * depend on that event having fired. Store callbacks feed HandleSuccessfullPurchase, which writes
 * the record, saves globally and broadcasts OnPurchaseResult. A per-frame countdown drains the
 * double-piastres booster, and a timed rotation shows DLC offer buttons during gameplay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;


public class Purchaser : MonoBehaviour, IStoreListener
{
	public enum IAPModes
	{
		None, F2P, Premium, Full
	}

	private static Purchaser instance;
	public static Purchaser Instance
	{
		get
		{
			// On first access with no live instance, the prefab is loaded from Resources,
			// instantiated and kept across scene loads. Its Awake also assigns instance, and the
			// GetComponent result then overwrites it with the same component.
			if (instance == null)
			{
				var purchaserObject = (GameObject) Instantiate(Resources.Load(purchaserPrefab));
				DontDestroyOnLoad(purchaserObject);
				instance = purchaserObject.GetComponent<Purchaser>();
			}
			return instance;
		}
	}

	private static string purchaserPrefab = "Prefabs/Purchaser";

	public static IAPModes IAPMode
	{
		// The mode is fixed at F2P and does not depend on any saved or store state.
		get { return IAPModes.F2P; }
	}

	/// <summary>
	/// Handlers receive a boxed bool. It is true after a handled successful purchase and false
	/// after a failure, except when the failure is a duplicate transaction.
	/// </summary>
	public static void Subscribe(System.Action<object> purchaseHandler)
	{
		InGameEventManager.Subsribe(InGameEvents.OnPurchaseResult, purchaseHandler);
	}

	public static void Unsubscribe(System.Action<object> purchaseHandler)
	{
		InGameEventManager.Unsubsribe(InGameEvents.OnPurchaseResult, purchaseHandler);
	}

	[SerializeField] private IAPMobileDlcOfferButton dlc1OfferButtonPrefab;
	[SerializeField] private IAPMobileDlcOfferButton dlc3OfferButtonPrefab;
	public const string MobileDLC1SaveId = "chptd1";


	#region Default IAP implementation
	/// <summary>
	/// These are static, so a recreated Purchaser reuses an existing store connection, and Awake
	/// skips re-initialization when the controller is already set.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;
	private IAPMobileDlcOfferButton dlcOfferButton;


	public const string pBuyDLC1 = "dlc1";
	public const string pBuyDLC3 = "dlc3";



	/// <summary>
	/// Measured against H_Core.MainGameplayTime. Starting at 0 lets the first eligible
	/// TryShowMobileDlcOffer call show an offer at once.
	/// </summary>
	private float nextTimeShowMobileDlcOffer = 0f;
	private const float MobileDlcShowOfferPeriod = 600f;

	public const string pBuyMaps = "free_version_maps";
	public const string pBuyShips = "free_version_ships";
	public const string pBuyLegends = "free_version_legends";
	public const string pBuyNoAds = "free_version_no_ads";
	public const string pBuyFullVer = "free_version_full";
	public const string pBuyFreeCash1 = "free_version_cash1";
	public const string pBuyFreeCash2 = "free_version_cash2";
	public const string pBuyFreeCash3 = "free_version_cash3";
	public const string pBuyFreeCash4 = "free_version_cash4";
	
	/// <summary>
	/// 24 * 60 * 60 = 86400 seconds, one day of booster time.
	/// </summary>
	public const float doublePiastresTimeSpan = 24 * 60 * 60;
	private const int busterX2Mult = 2;

	private SaveDataPurchases data;

	public float DoublePiastresTime
	{
		get { return data.doublePiastresTimeRemains; }
		set { data.doublePiastresTimeRemains = value; }
	}

	/// <summary>
	/// Set true when a purchase is initiated. It is cleared three realtime seconds later or on a
	/// failed internet check, independent of the store's result callbacks.
	/// </summary>
	public static bool IsPurchaseInProcess { get; private set; }

	/// <summary>
	/// Marks a purchase started from this session, so the analytics purchase event fires only for
	/// requested purchases and not for receipts replayed by the store.
	/// </summary>
	bool wasPurchaseRequested = false;

	/// <summary>
	/// The steps run in this order: claim the singleton, start store initialization if needed,
	/// persist across scenes, then wait for the profile so the purchases record can be bound.
	/// </summary>
	private void Awake()
	{
		instance = this;

		if (m_StoreController == null)
		{
			InitializePurchasing();
		}
		DontDestroyOnLoad(gameObject);
		SavesManager.Subscribe(OnProfileLoaded);
	}

    private void OnProfileLoaded(object obj)
    {
        // Members that read data (booster time, IsPurchased, WasGoldPurchased) rely on this
        // assignment having run.
        data = SavesManager.Profile.purchases;
		// Offline time counts against the booster. For example, 3600 s remaining with a save made
		// 1000 s ago leaves 2600 s.
		float timePassed = (float)(System.DateTime.UtcNow - SavesManager.Profile.saveDate).TotalSeconds;
		TimePassed(timePassed);

		// Re-applies DLC flags from the save. One dlc_unlock value enables both the Landing and
		// Chine content.
		if (data.dlc_unlock == 1)
		{
			H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
			H_Core.OnDlc1Enabled();
			H_Core.OnDlc2Enabled();
		}
		if (data.dlc3_unlock == 1)
		{
			H_Core.DLC_TOWN = true;
			H_Core.OnDlc3Enabled();
		}
    }

	private void OnDestroy()
    {
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    private void Update()
	{
		TimePassed(Time.unscaledDeltaTime);
	}

	/// <summary>
	/// Non-positive deltas are ignored. When the timer crosses zero it is clamped and the buffs
	/// panel is refreshed once. For example, 0.5 s remaining with a 0.8 s delta gives -0.3, which
	/// becomes 0 and triggers the refresh.
	/// </summary>
	private void TimePassed(float timeDelta)
    {
        if (DoublePiastresTime > 0 && timeDelta > 0)
        {
            DoublePiastresTime -= timeDelta;
            if (DoublePiastresTime < 0)
            {
                DoublePiastresTime = 0;
                ConfigPanel.Singleton.RefreshBufs();
            }
        }
    }

	/// <summary>
	/// Does nothing once initialized. Otherwise each product id is registered with its Google Play
	/// identifier, and initialization completes asynchronously through OnInitialized or
	/// OnInitializeFailed.
	/// </summary>
	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add store entries for each product id. This identifies each of the Productss, along with their type,
		// and their identifier within different stores.
		builder.AddProduct(pBuyDLC1, ProductType.NonConsumable, new IDs
		{
			{ "com.talrinix.game.tempest.dlc1", GooglePlay.Name}
		});
		builder.AddProduct(pBuyDLC3, ProductType.NonConsumable, new IDs
		{
			{ "com.talrinix.game.tempest.dlc2", GooglePlay.Name}
		});
		builder.AddProduct(pBuyMaps, ProductType.NonConsumable, new IDs
		{
			{ "com.talrinix.game.tempest.bundle1", GooglePlay.Name}
		});
		builder.AddProduct(pBuyShips, ProductType.NonConsumable, new IDs
		{
			{ "com.talrinix.game.tempest.bundle2", GooglePlay.Name}
		});
		builder.AddProduct(pBuyLegends, ProductType.NonConsumable, new IDs
		{
			{ "com.talrinix.game.tempest.bundle3", GooglePlay.Name}
		});
		builder.AddProduct(pBuyFullVer, ProductType.NonConsumable, new IDs
		{
			{ "com.talrinix.game.tempest.full", GooglePlay.Name}
		});
		builder.AddProduct(pBuyNoAds, ProductType.NonConsumable, new IDs
		{
			{ "com.talrinix.game.tempest.adfree", GooglePlay.Name}
		});
		// The four cash packs are consumable and can be bought repeatedly. All other products are
		// non-consumable ownership unlocks.
		builder.AddProduct(pBuyFreeCash1, ProductType.Consumable, new IDs
		{
			{ "com.talrinix.game.tempest.100k", GooglePlay.Name}
		});
		builder.AddProduct(pBuyFreeCash2, ProductType.Consumable, new IDs
		{
			{ "com.talrinix.game.tempest.300", GooglePlay.Name}
		});
		builder.AddProduct(pBuyFreeCash3, ProductType.Consumable, new IDs
		{
			{ "com.talrinix.game.tempest.500", GooglePlay.Name}
		});
		builder.AddProduct(pBuyFreeCash4, ProductType.Consumable, new IDs
		{
			{ "com.talrinix.game.tempest.1m", GooglePlay.Name}
		});

		Debug.Log("Initializing unity purchasing");
		UnityPurchasing.Initialize(this, builder);
	}

	public bool IsInitialized()
	{
		Debug.Log("UnityPurchasing: IsInitialized=" + (m_StoreController != null && m_StoreExtensionProvider != null));
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

    /// <summary>
    /// The purchase runs only after the internet check succeeds. Otherwise a message is shown and
    /// nothing is sent to the store.
    /// </summary>
    public void BuyProduct(string productId)
	{
		ProceedPurchaseWithConnectionChecking(() =>
		{
			PerformPurchase(productId);
		});
	}

	private void PerformPurchase(string productId)
	{
		if (!IsInitialized())
		{
			Debug.Log("BuyProduct " + productId + " FAIL. Not initialized");

			Debug.Log("Requesting social login");
			// Whatever the login result, store initialization is retried. This purchase itself is
			// not resumed, so the user has to start it again once initialization succeeds.
			H_Menu.singletone.LoginInSocialNetwork((bool isSuccess) =>
			{
				InitializePurchasing();
			}
			);
			return;
		}

		Product product = m_StoreController.products.WithID(productId);
		if (product == null)
		{
			Debug.Log("BuyProduct " + productId + " FAIL. Product not not found.");
			return;
		}
		if (!product.availableToPurchase)
		{
			Debug.Log("BuyProduct " + productId + " FAIL. Product not available for purchase");
			return;
		}

		// Both flags are set before InitiatePurchase, so ProcessPurchase, which may be called back
		// by the store, already sees the request.
		IsPurchaseInProcess = true;
		wasPurchaseRequested = true;

		Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
		m_StoreController.InitiatePurchase(product);
		// Uses realtime seconds, so a paused timeScale does not hold the in-process flag.
		StartCoroutine(DelayedClearPurchasingState());
	}

	private System.Collections.IEnumerator DelayedClearPurchasingState()
	{
		yield return new WaitForSecondsRealtime(3);
		IsPurchaseInProcess = false;
	}

	private void ProceedPurchaseWithConnectionChecking(System.Action onSuccess)
	{
		SingletonMonoBehaviour<InternetChecker>.Instance.Check((bool success) =>
		{
			if (success)
			{
				onSuccess();
			}
			else
			{
				H_Message.ShowMessage("no_internet_connection", "Ok");
				Debug.Log("BuyProduct: FAIL. No internet connection");

				IsPurchaseInProcess = false;
			}
		});
	}

    /// <summary>
    /// Returns null in three cases: the store is not initialized, the id is unknown, or the product
    /// is unavailable. Callers must handle null.
    /// </summary>
    public Product GetProduct(string productId)
	{
		if (!IsInitialized())
		{
			Debug.Log("GetProduct " + productId + " FAIL. Not initialized.");
			return null;
		}

		Product product = m_StoreController.products.WithID(productId);
		if (product == null)
		{
			Debug.Log("GetProduct " + productId + " FAIL. Product not not found.");
			return null;
		}

		if (!product.availableToPurchase)
		{
			Debug.Log("GetProduct " + productId + " FAIL. Product not available for purchase");
			return null;
		}

		return product;
	}

    public void RestorePurchases()
	{
	}

	#region IStoreListener
	/// <summary>
	/// After storing the references, existing receipts are replayed through CheckPurchases to
	/// restore owned content. Then the shop's in-app list is refreshed.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		CheckPurchases();
		ShopDialogNew.TryUpdateInapps();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Invalid receipts are also reported Complete, so the store will not redeliver them, and
	/// nothing is granted for them.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		bool validPurchase = ValidatePurchase(args.purchasedProduct.receipt);

		if (!validPurchase)
		{
			return PurchaseProcessingResult.Complete;
		}

		Debug.Log(string.Format("ProcessPurchase: Product: '{0}', isValid=true", args.purchasedProduct.definition.id));

		// The flag is reset after use, so only the first processed purchase after a request is
		// reported to analytics.
		if (wasPurchaseRequested)
		{
			Analytics.singletone.EventMakePurchase(args.purchasedProduct);
			wasPurchaseRequested = false;
		}
		HandleSuccessfullPurchase(args.purchasedProduct.definition.id);
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// The validator checks the receipt against the embedded store tangle data and the app
	/// identifier. Only the IAPSecurityException matters here; the parsed result is discarded.
	/// </summary>
	private bool ValidatePurchase(string receipt)
	{
		var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(UnityEngine.Purchasing.Security.GooglePlayTangle.Data(),
			UnityEngine.Purchasing.Security.AppleTangle.Data(), Application.identifier);
		try
		{
			var result = validator.Validate(receipt);
			Debug.Log("Receipt is valid.");
		}
		catch (UnityEngine.Purchasing.Security.IAPSecurityException)
		{
			Debug.Log("Invalid receipt, not unlocking content");
			return false;
		}

		return true;
	}

	private void EnableGatesAfterPurchase()
	{
		// Looks up every MicroEvent currently loaded so their start gates open right away for
		// newly unlocked maps.
		MicroEvent [] events = (MicroEvent[])FindObjectsOfType(typeof(MicroEvent));
		foreach (MicroEvent item in events)
		{
			item.EnableStartGates();
		}
	}

	/// <summary>
	/// Receipt replays from CheckPurchases or IsPurchased can repeat this for owned products.
	/// Non-consumable branches only re-set flags to 1, and the one-time analytics and piastre bonus
	/// are guarded by the previous value being 0.
	/// </summary>
	private void HandleSuccessfullPurchase(string productId)
	{
		// During the tutorial the method returns before any grant, save or event.
		if (TUT.TUT_enabled)
		{
			return;
		}

		switch (productId)
		{
			case pBuyMaps:
				if(data.mapsPurchased == 0)
				{
					Analytics.singletone.EventOpenedMap("all");
				}
				data.mapsPurchased = 1;
				EnableGatesAfterPurchase();
				break;
			case pBuyShips:
				data.shipsPurchased = 1;
				Advertising.singleton.StopSpeedUpAdv();
				break;
			case pBuyLegends:
				data.legendsPurchased = 1;
				Advertising.singleton.StopPercsAdv();
				break;
			case pBuyFullVer:
				if(data.fullVersionPurchased == 0)
				{
					// The 50000-piastre bonus is granted only on the first transition of
					// fullVersionPurchased from 0 to 1.
					SavesManager.Profile.ChangePiastres(50000, true);
				}
				data.fullVersionPurchased = 1;
				Advertising.singleton.StopAllAdv();
				Analytics.singletone.EventOpenedMap("all");
				EnableGatesAfterPurchase();
				break;
			case pBuyNoAds:
				data.noAdsPurchased = 1;
				Advertising.singleton.StopAllAdv();
				break;
			case pBuyFreeCash1:
				data.wasGoldPurchased = true;
				// Cash packs add piastres every time they are handled and also mark that gold was
				// bought.
				SavesManager.Profile.ChangePiastres(100000, true);
				break;
			case pBuyFreeCash2:
				data.wasGoldPurchased = true;
				SavesManager.Profile.ChangePiastres(300000, true);
				break;
			case pBuyFreeCash3:
				data.wasGoldPurchased = true;
				SavesManager.Profile.ChangePiastres(500000, true);
				break;
			case pBuyFreeCash4:
				data.wasGoldPurchased = true;
				SavesManager.Profile.ChangePiastres(1000000, true);
				break;
			case pBuyDLC1:
				H_Core.DLC_LANDING = H_Core.DLC_CHINE = true;
				data.dlc_unlock = 1;
				H_Core.OnDlc1Enabled();
				H_Core.OnDlc2Enabled();
				CloseMobileDlcOffer();
				break;
			case pBuyDLC3:
				H_Core.DLC_TOWN = true;
				data.dlc3_unlock = 1;
				H_Core.OnDlc3Enabled();
				CloseMobileDlcOffer();
				break;
			// Unknown ids return before the common save and event, so subscribers get no result
			// for them.
			default:
				Debug.LogError("Purchaser.HandleSuccessfullPurchase: Unknown product: " + productId);
				return;
		}
		// This common tail runs for every recognized product: ads are refreshed, the profile is
		// saved, and subscribers get a true result.
		Advertising.singleton.StopIntestitial();
		Advertising.singleton.LoadUnlocks();
		H_Core.GLOBAL_SAVE(true, true);
		InGameEventManager.SendEvent(InGameEvents.OnPurchaseResult, true);
	}

	public void CheckPurchases()
	{
		// Skipped before store initialization and during the tutorial. OnInitialized calls it
		// again once the store is ready.
		if (m_StoreController == null || TUT.TUT_enabled)
		{
			Debug.LogWarning("CheckPurchases: m_StoreController=" + m_StoreController + ", TUT.TUT_enabled=" + TUT.TUT_enabled);
			return;
		}
		
		Debug.Log("CheckPurchases: restoring");
		foreach (UnityEngine.Purchasing.Product product in m_StoreController.products.all)
		{
			Debug.Log("Checking product: " + product.definition.id);
			// Only products with a receipt that passes validation are handled, and each goes
			// through the same grant path as a fresh purchase.
			if (product.hasReceipt && ValidatePurchase(product.receipt))
			{
				HandleSuccessfullPurchase(product.definition.id);
			}
		}
		Advertising.singleton.LoadUnlocks();
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		wasPurchaseRequested = false;
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

		// A duplicate transaction is treated as already owned: receipts are replayed instead of
		// reporting failure, and that replay sends the true result.
		if(failureReason == PurchaseFailureReason.DuplicateTransaction)
		{
			CheckPurchases();
			return;
		}
		InGameEventManager.SendEvent(InGameEvents.OnPurchaseResult, false);
	}
	#endregion


	#region Dlc Offer

	public void TryShowMobileDlcOffer()
	{
		if (!IsInitialized())
		{
			return;
		}
		// An offer is shown only after the tutorial is completed and the gameplay timer has
		// reached the scheduled time.
		if (SavesManager.Instance.Settings.tutorial.Completed && H_Core.MainGameplayTime >= nextTimeShowMobileDlcOffer)
		{
			ProceedShowMobileDlcOffer();
		}
	}

	private void ProceedShowMobileDlcOffer()
	{
		if (!IsInitialized())
		{
			return;
		}
		ShowNextDlcOffer();
		// For example, a gameplay time of 1250 schedules the next offer at 1850.
		nextTimeShowMobileDlcOffer = H_Core.MainGameplayTime + MobileDlcShowOfferPeriod;
	}

	private void ShowNextDlcOffer()
	{
		List<IAPMobileDlcOfferButton> prefabs = new List<IAPMobileDlcOfferButton>();
		if (CanShowMobileDlc1Offer())
		{
			prefabs.Add(dlc1OfferButtonPrefab);
		}
		if (CanShowMobileDlc3Offer())
		{
			prefabs.Add(dlc3OfferButtonPrefab);
		}
		if (prefabs.Count == 0)
		{
			return;
		}
		// Rotates through the eligible offers using the stored index, which defaults to -1 so the
		// first offer is 0. With two prefabs, a stored 1 becomes 2 and wraps to 0. With one prefab
		// the index is always 0.
		int index = 1 + PlayerPrefs.GetInt("last_dlc_offer_index", -1);
		if (index >= prefabs.Count)
		{
			index = 0;
		}
		PlayerPrefs.SetInt("last_dlc_offer_index", index);
		PlayerPrefs.Save();

		IAPMobileDlcOfferButton prefab = prefabs[index];
		// An existing button is reused and shown again, so the chosen prefab matters only when no
		// button exists.
		if (!dlcOfferButton)
		{
			dlcOfferButton = Instantiate(prefab);
			dlcOfferButton.transform.SetParent(NEW_UI_aditional.singletne.transform, false);
		}
		dlcOfferButton.Show();
	}

	public void CloseMobileDlcOffer()
	{
		if (dlcOfferButton)
		{
			dlcOfferButton.Hide(true);
			// Dropping the reference makes the next offer instantiate a fresh button.
			dlcOfferButton = null;
		}
	}

	public bool CanShowMobileDlc1Offer()
	{
		// Requires at least 1000 MB of system memory, ownership of the full version, and at least
		// one of the two DLC flags still unset.
		if (SystemInfo.systemMemorySize < 1000)
		{
			return false;
		}
		if (!IsPurchased(pBuyFullVer))
		{
			return false;
		}
		if (H_Core.DLC_LANDING && H_Core.DLC_CHINE)
		{
			return false;
		}
		return true;
	}

	public bool CanShowMobileDlc3Offer()
	{
		return false;
	}

	#endregion

	public bool IsMapsUnlocked()
	{
		return IsPurchased(pBuyFullVer) || IsPurchased(pBuyMaps);
	}

	public bool IsShipsUnlocked()
	{
		return IsPurchased(pBuyFullVer) || IsPurchased(pBuyShips);
	}

	public bool IsQuestsUnlocked()
	{
		return IsPurchased(pBuyFullVer) || IsPurchased(pBuyLegends);
	}

	/// <summary>
	/// Saved flags and DLC flags are checked first. Otherwise, a non-consumable with a valid store
	/// receipt counts as purchased and is granted through HandleSuccessfullPurchase as a side
	/// effect, which saves and broadcasts. Consumables other than cash1 reach the store check and
	/// return false.
	/// </summary>
	public bool IsPurchased(string productID)
	{
		if (productID.Equals(pBuyFreeCash1))
		{
			return false;
		}
		if (productID.Equals(pBuyMaps) && data.mapsPurchased == 1)
		{
			return true;
		}
		if (productID.Equals(pBuyShips) && data.shipsPurchased == 1)
		{
			return true;
		}
		if (productID.Equals(pBuyLegends) && data.legendsPurchased == 1)
		{
			return true;
		}
		if (productID.Equals(pBuyFullVer) && data.fullVersionPurchased == 1)
		{
			return true;
		}
		if (productID.Equals(pBuyNoAds) && data.noAdsPurchased == 1)
		{
			return true;
		}
		if (productID.Equals(pBuyDLC1) && H_Core.DLC_LANDING && H_Core.DLC_CHINE)
		{
			return true;
		}
		if (productID.Equals(pBuyDLC3) && H_Core.DLC_TOWN)
		{
			return true;
		}

		if (m_StoreController != null)
		{
			Product product = m_StoreController.products.WithID(productID);
			if (product != null && product.definition.type != ProductType.Consumable && product.hasReceipt && ValidatePurchase(product.receipt))
			{
				HandleSuccessfullPurchase(productID);
				return true;
			}
		}
		return false;
	}
	#endregion


	public static bool IsMoneyBoosterActive()
	{
		// Going through Instance can instantiate the Purchaser prefab if none exists yet.
		return Instance != null && Instance.DoublePiastresTime > 0;
	}

	public static int BoosterMult
	{
		get
		{
			// Earnings are doubled while the booster timer is positive and multiplied by 1
			// otherwise.
			return IsMoneyBoosterActive() ? busterX2Mult : 1;
		}
	}

	public bool WasGoldPurchased()
	{
		return data.wasGoldPurchased;
	}
}
