/*
 * Horizontally swiped bundle shop. OnEnable pauses the game and builds one BundleWindow per bundle
 * that passes ShouldDisplayBundle, laid out elementWidth apart. Update turns swipes into a target
 * offset and eases the panel toward it. A successful purchase, reported through Purchaser's
 * subscription, sets a flag. The next Update then removes the bought bundles and closes the shop
 * if none remain. OnDisable destroys the windows and resumes the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopDialogNew : MonoBehaviour
{
	[SerializeField] private BundleWindow bundleWindowPrefab = null;
	public RectTransform top_title;
	public Text title_text;

	public List<BundleInfo> androidFreeBundles;
	public List<BundleInfo> premiumBundles;
	public List<BundleInfo> dlcBundles;

	/// <summary>
	/// Used both for scaling the static layout sizes once and as each BundleWindow's local scale.
	/// </summary>
	private const float bundleScale = 0.95f;
	private const float bundleScaleIPhoneX = 0.8f;
	/// <summary>
	/// Static and scaled only in the first Awake, e.g. 900 becomes 855.
	/// </summary>
	private static float elementOffset = 300;
	/// <summary>
	/// With scale 0.8 on iPhone X, the offset becomes 240 and the width 720.
	/// </summary>
	private static float elementWidth = 900;
	private static bool elementSizesScaled = false;

	private float OffsetX = elementOffset;
	private float TargOffsetX = elementOffset;
	/// <summary>
	/// The lowest scroll offset allowed, reached when the last bundle is in view. Starting at
	/// elementOffset plus elementWidth, it drops one width per shown bundle: three bundles give 285
	/// + 855 - 3*855 = -1425.
	/// </summary>
	private float rightBorder;

	/// <summary>
	/// While true, the F2P shop lists only the remotely configured start bundle; it resets whenever
	/// the shop is disabled.
	/// </summary>
	public static bool showingStartBundle = false;
	public static bool startBundleShowed = false;

	private bool slideDetection = false;
	public bool WasDragDetected { get; private set; }

	/// <summary>
	/// Bundle to scroll to when the shop opens; null means the first bundle.
	/// </summary>
	private static string targetBundle;
	
	private bool shouldRefreshButtons;

	private List<BundleWindow> bundleWindows = new List<BundleWindow>();

	public static void ActivateShopAccepted()
	{
		ActivateShopAccepted(null);
	}

	public static void ActivateShopAccepted(string bundleId)
	{
		Activate(bundleId);
		Analytics.singletone.EventShopYes();
	}

	/// <summary>
	/// Registers Deactivate as a back action with ConfigPanel, so the back key closes the shop.
	/// </summary>
	public static void Activate(string bundleId = null)
	{
		targetBundle = bundleId;
		NEW_UI_aditional.singletne.UI_ShopDialogNew.gameObject.SetActive(true);
		ConfigPanel.Singleton.PushBackActionMobile(Deactivate);
	}

	private static void Deactivate()
	{
		NEW_UI_aditional.singletne.UI_ShopDialogNew.gameObject.SetActive(false);
	}

	public static bool IsShopActive()
	{
		return NEW_UI_aditional.singletne.UI_ShopDialogNew.gameObject.activeSelf;
	}
	
	/// <summary>
	/// The static sizes are shared by all instances, so the flag makes sure they are scaled only
	/// once per run.
	/// </summary>
	private void Awake()
	{
		if (elementSizesScaled)
		{
			return;
		}
		elementSizesScaled = true;
		if (H_Core.IsIphoneX)
		{
			elementOffset *= bundleScaleIPhoneX;
			elementWidth *= bundleScaleIPhoneX;
		}
		else
		{
			elementOffset *= bundleScale;
			elementWidth *= bundleScale;
		}
	}

	/// <summary>
	/// The result is boxed as bool. Only a success schedules a refresh, which runs in the next
	/// Update rather than inside the purchase callback.
	/// </summary>
	private void OnPurchaseResult(object result)
	{
		Debug.Log("ShopDialogNew: OnPurchaseResult: " + result);
		if ((bool)result)
		{
			shouldRefreshButtons = true;
		}
	}

	public void OnGoldIconClick()
	{
		// Both modes open the shop, but only F2P logs the shop-from-button event; other modes do
		// nothing.
		switch (Purchaser.IAPMode)
		{
			case Purchaser.IAPModes.F2P:
				Activate();
				Analytics.singletone.EventShopFromButton();
				break;
			case Purchaser.IAPModes.Premium:
				Activate();
				break;
		}
	}

	private void OnEnable()
	{
		Purchaser.Subscribe(OnPurchaseResult);

		// The game is paused only when the main UI locker is not active.
		if (NEW_UI_aditional.singletne != null && !NEW_UI_aditional.singletne.UI_user_main_ui_locker.gameObject.activeSelf)
		{
			H_Menu.singletone.MM_ResumeOrPause(true);
		}

		top_title.gameObject.SetActive(true);
		title_text.text = H_Localization.GetTextLang("bundle_shop", string.Empty);

		// Offsets reset on every enable, so the shop always reopens at the first bundle unless a
		// target bundle is set.
		OffsetX = elementOffset;
		TargOffsetX = elementOffset;

		GetComponent<RectTransform>().offsetMin = new Vector2(elementOffset, GetComponent<RectTransform>().offsetMin.y);
		GetComponent<RectTransform>().offsetMax = new Vector2(elementOffset, GetComponent<RectTransform>().offsetMax.y);

		List<BundleInfo> infoList = new List<BundleInfo>();
		switch (Purchaser.IAPMode)
		{
			case Purchaser.IAPModes.F2P:
				infoList.AddRange(androidFreeBundles);
				if (Purchaser.Instance.IsPurchased("free_version_full"))
				{
					infoList.AddRange(dlcBundles);
				}
				break;
			case Purchaser.IAPModes.Premium:
				infoList.AddRange(premiumBundles);
				infoList.AddRange(dlcBundles);
				break;
			case Purchaser.IAPModes.None:
				infoList.AddRange(dlcBundles);
				break;
		}

		if (infoList == null)
		{
			return;
		}

		// i counts only bundles that are displayed, so a window's position and startShow both
		// match the visible order.
		int i = 0;
		rightBorder = elementOffset + elementWidth;
		
		int startShow = 0;
		foreach (BundleInfo b in infoList)
		{
			if (!ShouldDisplayBundle(b.bundleID))
			{
				continue;
			}
			
			BundleWindow bundleWindow = Instantiate(bundleWindowPrefab);
			bundleWindow.ShowVignet(b.bundleBestOffer);
			bundleWindow.Background = b.bundleImage;
			bundleWindow.Price = getProductPrice(b.bundleID);
			bundleWindow.BundleText = H_Localization.GetTextLang(b.bundleDescription, string.Empty).Replace('#', '\n');
			bundleWindow.BundleName = b.bundleID;
			
			bundleWindow.transform.SetParent(gameObject.transform);
			Vector3 pos = bundleWindow.transform.position;
			pos.x = elementOffset + i * elementWidth;
			bundleWindow.transform.position = pos;

			if (H_Core.IsIphoneX)
			{
				bundleWindow.transform.localScale = new Vector3(bundleScaleIPhoneX, bundleScaleIPhoneX, 1f);
			}
			else
			{
				bundleWindow.transform.localScale = new Vector3(bundleScale, bundleScale, 1f);
			}
			
			bundleWindows.Add(bundleWindow);
			rightBorder -= elementWidth;
			if (targetBundle != null)
			{
				if (targetBundle == b.bundleID)
				{
					startShow = i;
				}
			}
			i++;
		}

		// Jumps straight to the target bundle without easing, e.g. startShow 2 sets the target to
		// 285 - 2*855 = -1425.
		if (startShow > 0)
		{
			TargOffsetX -= elementWidth * startShow;
			SetScrollX(TargOffsetX);
		}
	}

	private void UpdateBundlesPrices()
	{
		foreach (BundleWindow b in bundleWindows)
		{
			b.Price = getProductPrice(b.BundleName);
		}
	}

	/// <summary>
	/// In F2P mode, start-bundle mode hides all other bundles. The full version hides the partial
	/// bundles, and owning both ships and legends hides the no-ads bundle. The two cash bundles are
	/// hidden after the full version or, for the first one, after any gold purchase. In all modes,
	/// dlc1 and dlc3 need Purchaser's permission, and any bundle already bought is hidden.
	/// </summary>
	private bool ShouldDisplayBundle(string bundleId)
	{
		if (Purchaser.IAPMode == Purchaser.IAPModes.F2P)
		{
			if (showingStartBundle && bundleId != UnityRemoteSettings.startBundleName)
			{
				return false;
			}
		
			if (bundleId == "free_version_maps" || bundleId == "free_version_ships" || bundleId == "free_version_legends" || bundleId == "free_version_no_ads")
			{
				if (Purchaser.Instance.IsPurchased("free_version_full"))
				{
					return false;
				}
			}

			if (bundleId == "free_version_no_ads")
			{
				if (Purchaser.Instance.IsPurchased("free_version_ships") && Purchaser.Instance.IsPurchased("free_version_legends"))
				{
					return false;
				}
			}
			
			if (bundleId == "free_version_cash1")
			{
				if (Purchaser.Instance.IsPurchased("free_version_full") || Purchaser.Instance.WasGoldPurchased())
				{
					return false;
				}
			}
		
			if (bundleId == "free_version_cash2")
			{
				if (Purchaser.Instance.IsPurchased("free_version_full"))
				{
					return false;
				}
			}
		}

		if (bundleId == "dlc1")
		{
			if (!Purchaser.Instance.CanShowMobileDlc1Offer())
			{
				return false;
			}
		}

		if (bundleId == "dlc3")
		{
			if (!Purchaser.Instance.CanShowMobileDlc3Offer())
			{
				return false;
			}
		}
		
		return !Purchaser.Instance.IsPurchased(bundleId); 
	}

	/// <summary>
	/// Walks backwards so that removing an entry does not skip the next one. Each later window is
	/// shifted left one width to close the gap, and rightBorder rises by one width. If the panel is
	/// now past the new border, it is snapped back to it.
	/// </summary>
	public void RefreshButtons()
	{
		for (int i = bundleWindows.Count - 1; i >= 0; i--)
		{
			if (!ShouldDisplayBundle(bundleWindows[i].BundleName))
			{
				Debug.Log("ShopDialogNew: RefreshButtons: removing " + i + "item, count=" + bundleWindows.Count);

				Destroy(bundleWindows[i].gameObject);
				bundleWindows.Remove(bundleWindows[i]);

				for (int j = i; j < bundleWindows.Count; j++)
				{
					Debug.Log("ShopDialogNew: RefreshButtons: shifting " + j + "item");
					Vector3 pos = bundleWindows[j].transform.position;
					pos.x -= elementWidth;
					bundleWindows[j].transform.position = pos;
				}

				rightBorder += elementWidth;
			}
		}
		
		if (bundleWindows.Count == 0)
		{
			Deactivate();
		}
		else
		{
			if (GetComponent<RectTransform>().anchoredPosition.x < rightBorder)
			{
				Vector3 pos = GetComponent<RectTransform>().anchoredPosition;
				pos.x = rightBorder;
				GetComponent<RectTransform>().anchoredPosition = pos;
				TargOffsetX = rightBorder;
			}
		}
	}

	/// <summary>
	/// Start-bundle mode ends here, so the next normal opening shows every eligible bundle.
	/// </summary>
	private void OnDisable()
	{
		Purchaser.Unsubscribe(OnPurchaseResult);

		foreach (BundleWindow item in bundleWindows)
		{
			Destroy(item.gameObject);
		}

		bundleWindows.Clear();

		top_title.gameObject.SetActive(false);

		if (H_Menu.singletone != null)
		{
			H_Menu.singletone.MM_ResumeOrPause(false);
		}
		
		showingStartBundle = false;
	}

	private void Update()
	{
		if (shouldRefreshButtons)
		{
			shouldRefreshButtons = false;
			RefreshButtons();
		}
		
		scrollBundles();
	}

	/// <summary>
	/// A touch starts a swipe only when the offer-slot dialog is closed or the touch lies above a
	/// 0.075 screen height. Each swipe moves the target by exactly one bundle and then ends, so
	/// holding a drag does not skip several bundles. A positive delta moves toward rightBorder; a
	/// negative one moves back until the target reaches 200, which lies between the first and
	/// second bundle positions.
	/// </summary>
	private void scrollBundles()
	{
		// условия нужны, чтобы запретить открывать магазин свайпом от диалога слота предложения
		if (H_input.Down[0])
		{
			if (!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf ||
				H_input.coord[0].y > 0.075f)
			{
				slideDetection = true;
			}
		}
		
		if (slideDetection)
		{
			if (H_input.Up[0])
			{
				slideDetection = false;
			}
			else
			{
				if (H_input.delta[0].x > 0.03f)
				{
					if (TargOffsetX > rightBorder)
					{
						TargOffsetX -= elementWidth;
					}
					slideDetection = false;
					WasDragDetected = true;
					StartCoroutine(DelayedClearWasDrag());
				}

				if (H_input.delta[0].x < -0.03f)
				{
					if (TargOffsetX < 200)
					{
						TargOffsetX += elementWidth;
					}
					slideDetection = false;
					WasDragDetected = true;
					StartCoroutine(DelayedClearWasDrag());
				}
			}
		}

		// OffsetX is eased toward the target each frame and then applied to the panel.
		if (OffsetX != TargOffsetX)
		{
			H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
			H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
			H_math.Fade(ref OffsetX, TargOffsetX, 5f);
			SetScrollX(OffsetX);
		}
	}

	/// <summary>
	/// Also sets OffsetX, so an immediate jump is not followed by easing from the old position.
	/// </summary>
	private void SetScrollX(float scrollX)
	{
		Vector3 pos = GetComponent<RectTransform>().anchoredPosition;
		pos.x = scrollX;
		GetComponent<RectTransform>().anchoredPosition = pos;
		OffsetX = scrollX;
	}

	/// <summary>
	/// Keeps WasDragDetected true for half a second of unscaled time after a swipe.
	/// </summary>
	private IEnumerator DelayedClearWasDrag()
	{
		yield return new WaitForSecondsRealtime(0.5f);
		WasDragDetected = false;
	}

	/// <summary>
	/// Falls back to the localized "buy" text when there is no Purchaser or the product is unknown.
	/// </summary>
	private string getProductPrice(string productId)
	{
		Product product = null;
		if (Purchaser.Instance != null)
		{
			product = Purchaser.Instance.GetProduct(productId);
		}

		if (product != null)
		{
			
			return product.metadata.localizedPriceString;
		}
		
		return H_Localization.GetTextLang("buy", string.Empty);
	}

	public static void TryUpdateInapps()
	{
		if (NEW_UI_aditional.singletne.UI_ShopDialogNew.gameObject.activeSelf)
		{
			NEW_UI_aditional.singletne.UI_ShopDialogNew.UpdateBundlesPrices();
		}
	}

	/// <summary>
	/// startBundleShowed is set even when nothing is shown, so only the first call per run can show
	/// the start bundle. It also needs the tutorial completed, the offer enabled remotely, and
	/// neither the full version nor the start bundle owned.
	/// </summary>
	public static void TryToShowStartBundle()
	{
		var ve = Purchaser.Instance.IsPurchased("free_version_full") ||
		         Purchaser.Instance.IsPurchased(UnityRemoteSettings.startBundleName);

		if (!startBundleShowed && !UnityRemoteSettings.isStartBundleDisabled &&
		    SavesManager.Instance.Settings.tutorial.Completed && !ve)
		{
			showingStartBundle = true;
			Analytics.singletone.EventBannerStart();
			Activate();
		}

		startBundleShowed = true;
	}
}
