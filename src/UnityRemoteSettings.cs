/*
 * Keeps game-wide tunables as static fields with built-in defaults, which every reader sees until
 * a remote update arrives: seasonal event flags, ad reward time, the start bundle choice and store
 * prices. Calling CheckInited hooks HandleRemoteUpdate to Unity's RemoteSettings.Updated event,
 * and each update then overwrites every field from its server key. Each read passes the field's
 * current value as the fallback, so a key missing on the server keeps the last known value instead
 * of resetting it.
 */
using UnityEngine;

public class UnityRemoteSettings {
	public static bool halloweenIsActive = false;
	public static bool halloweenSellHerbs = true;

	public static bool isAdsDisabled = false;
	public static int adsTimeRewardSeconds = 360;

	public static bool isStartBundleDisabled = false;
	public static string startBundleName = "free_version_full";

	public static float priceBundle1 = 3f;
	public static float priceBundle2 = 4f;
	public static float priceBundle3 = 3f;
	public static float priceBundleAll = 8f;
	public static float priceBundleAdv = 1f;
	public static float priceBundleGold1 = 3f;
	public static float priceBundleGold2 = 6.5f;
	public static float priceBundleGold3 = 9f;
	public static float priceBundleGold4 = 14f;
	public static float priceDlc1 = 4f;

	private static bool isInited = false;

	/// <summary>
	/// The isInited guard turns repeat calls into no-ops, so the handler is attached only once and
	/// does not run twice per update.
	/// </summary>
	public static void CheckInited() {
		if (isInited) {
			return;
		}

		isInited = true;

		RemoteSettings.Updated += HandleRemoteUpdate;
	}

	private static void HandleRemoteUpdate() {
		halloweenIsActive = RemoteSettings.GetBool("halloweenIsActive", halloweenIsActive);
		halloweenSellHerbs = RemoteSettings.GetBool("halloweenSellHerbs", halloweenSellHerbs);

		isAdsDisabled = RemoteSettings.GetBool("isAdsDisabled", isAdsDisabled);
		adsTimeRewardSeconds = RemoteSettings.GetInt("adsTimeRewardSeconds", adsTimeRewardSeconds);

		isStartBundleDisabled = RemoteSettings.GetBool("isStartBundleDisabled", isStartBundleDisabled);
		// The server key here is startBundleNameNew rather than the field's own name, so renaming
		// either side alone breaks the link.
		startBundleName = RemoteSettings.GetString("startBundleNameNew", startBundleName);
        priceBundle1 = RemoteSettings.GetFloat("priceBundle1", priceBundle1);
        priceBundle2 = RemoteSettings.GetFloat("priceBundle2", priceBundle2);
        priceBundle3 = RemoteSettings.GetFloat("priceBundle3", priceBundle3);
        priceBundleAll = RemoteSettings.GetFloat("priceBundleAll", priceBundleAll);
        priceBundleAdv = RemoteSettings.GetFloat("priceBundleAdv", priceBundleAdv);
        priceBundleGold1 = RemoteSettings.GetFloat("priceBundleGold1", priceBundleGold1);
        priceBundleGold2 = RemoteSettings.GetFloat("priceBundleGold2", priceBundleGold2);
        priceBundleGold3 = RemoteSettings.GetFloat("priceBundleGold3", priceBundleGold3);
        priceBundleGold4 = RemoteSettings.GetFloat("priceBundleGold4", priceBundleGold4);
        priceDlc1 = RemoteSettings.GetFloat("priceDlc1", priceDlc1);
	}
}
