/*
 * Runs the game's ad layer as a persistent singleton. It starts the Fyber and Chartboost SDKs,
 * alternates interstitials between them on a 600-second cooldown, and puts a speed-up, faction
 * perks and a crew heal behind rewarded videos. Speed-up and perks first get a free trial, whose
 * remaining seconds live in the saved profile and are counted down in Update, which also refreshes
 * the on-screen timers. IfRewardVideoSeen records the requested reward in fromFunc; the SDK
 * callbacks later set per-feature flags and CallFunkBack applies that reward. LoadUnlocks turns
 * purchase state into block flags, and the SetLeftTrialTime overloads restore trial state before
 * calling it.
 */
using ChartboostSDK;
using FyberPlugin;
using UnityEngine;

public class Advertising : MonoBehaviour 
{
	/// <summary>
	/// Chosen by callers of IfRewardVideoSeen and kept in fromFunc, so the asynchronous video
	/// callbacks know which reward to grant; None is handled by no switch here.
	/// </summary>
	public enum RewardType
	{
		None,
		Perk,
		SpeedUp,
		Heal
	}

	/// <summary>
	/// Overwritten by every IfRewardVideoSeen call that gets past the advertisingLoading check, and
	/// read later by AdvOverFyber, didCompleteRewardedVideo and CallFunkBack.
	/// </summary>
	private RewardType fromFunc;

	/// <summary>
	/// fraction and rankCrew keep aditionalParametrs, truncated to int, until the video ends and
	/// CallFunkBack passes them on.
	/// </summary>
	private int fraction;
	private int rankCrew;
	/// <summary>
	/// Set by StopIntestitial and cleared only in LoadUnlocks when no purchase applies; while true,
	/// ShowInterstitialVideo returns early and AdvOver skips the no-ads offer.
	/// </summary>
	private bool blockIntestitial;
	private bool blockSpeedUpAdv = false;
	private bool blockPercsAdv = false;
	/// <summary>
	/// Set when a Fyber ad starts, a Chartboost interstitial is shown, or a Fyber interstitial
	/// finishes; cleared by AdvOver and read through GetWasShownVideo.
	/// </summary>
	private bool wasShownVideo;
	/// <summary>
	/// While true, CheckAdv advances curRewardTimeSpeedUp, UpdateTimeReward draws the countdown,
	/// and IfRewardVideoSeen lets speed-up through without a new video.
	/// </summary>
	private bool rewardVideoSeenSpeedUp;
	/// <summary>
	/// Stays true after a perk video until LeaveTown clears it.
	/// </summary>
	private bool rewardVideoSeenPerc;
	private bool rewardVideoSeenHeal;
	/// <summary>
	/// Set when a Fyber rewarded video starts and never cleared in this class; while true, AdvOver
	/// skips the no-ads offer.
	/// </summary>
	private bool rewardVideoShown;
	private bool rewardVideoShownChartboost;
	/// <summary>
	/// Each Started/Ended pair reads as: both false means the trial has not begun, Started alone
	/// means it is counting down, and Ended means the trial is used up, so further use needs a
	/// video.
	/// </summary>
	private bool trialSpeedUpStarted;
	private bool trialPercsStarted;
	private bool trialSpeedUpEnded;
	private bool trialPercsEnded;
	/// <summary>
	/// True from the start of a rewarded video until a finish, not-available, request-fail or
	/// Chartboost complete/close/dismiss callback; while true, IfRewardVideoSeen refuses every
	/// request.
	/// </summary>
	private bool advertisingLoading;

	private Advertiser curAdvertiserInterstitial = Advertiser.Fyber;
	/// <summary>
	/// Starts at the cooldown value, so the first eligible interstitial can show without waiting.
	/// </summary>
	private float curInterstitialTime = 600f;
	private const float timeInterstitial = 600f;
	private float curRewardTimeSpeedUp;
	private float targetTimeScale;
	/// <summary>
	/// Grows by Time.fixedDeltaTime on every Update and is reset only after a missing Chartboost
	/// placement is re-requested.
	/// </summary>
	private float frameCount;

	private enum Advertiser
	{
		Chartboost,
		Fyber
	}

	#region Fyber
	private Ad interstitialAd;
	private Ad rewardAd;
	const string server = "http://res.example/res/game_files/tempest/freeparametrs/parametrs1.txt";
	#endregion

	string[] stringSeparators = new string[] {";"};

	public static Advertising singleton;

	/// <summary>
	/// The profile's advertisement section, assigned only in OnProfileLoaded; trial countdowns and
	/// prompt counters are written straight into it.
	/// </summary>
	private SaveDataAdvertisements data;

	/// <summary>
	/// Subscribes first so data is filled once the profile loads. DontDestroyOnLoad keeps timers
	/// and SDK listeners alive across scenes, and the Chartboost object is parented here so it
	/// persists too.
	/// </summary>
	private void Awake()
	{
		SavesManager.Subscribe (OnProfileLoaded);
		UnityRemoteSettings.CheckInited ();
		DontDestroyOnLoad (this);
		singleton = this;
		var advertising = new GameObject ("Chartboost", typeof(Chartboost));
		advertising.transform.SetParent (transform);
	}

	/// <summary>
	/// Fyber uses manual precaching, so CacheManager.StartPrecaching decides when videos load;
	/// Chartboost auto-caches and both of its placements are pre-requested.
	/// </summary>
	void Start () 
	{
		if (UnityRemoteSettings.isAdsDisabled)
		{
			HideAdvSimbols ();
		}

		Fyber.With("YOUR_FYBER_APP_ID")
			.WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN")
			.WithManualPrecaching()
			.Start();

		CacheManager.StartPrecaching ();
		HasCachedRewardVideo ();

		Chartboost.CreateWithAppId ("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		Chartboost.setAutoCacheAds (true);
		Chartboost.cacheInterstitial (CBLocation.MainMenu);
		Chartboost.cacheRewardedVideo (CBLocation.ItemStore);
	}

	private void OnProfileLoaded(object obj)
	{
		data = SavesManager.Profile.advertisements;
	}

	private void OnDestroy() {
		SavesManager.Unsubscribe (OnProfileLoaded);
	}

	/// <summary>
	/// CheckAdv runs before UpdateTimeReward, so a reward that expires this frame ends before the
	/// timer text is drawn, leaving the cleared text in place.
	/// </summary>
	void Update () 
	{
		CheckAdv ();
		CheckTrialTime ();
		UpdateTimeReward ();
	}

	private void CheckAdv()
	{
		curInterstitialTime += Time.unscaledDeltaTime;

		if (rewardVideoSeenSpeedUp)
			curRewardTimeSpeedUp += Time.unscaledDeltaTime;

		// Unscaled time keeps the reward window fixed whatever the current speed; with
		// adsTimeRewardSeconds at 300, it ends once 300 real seconds have passed and the time
		// scale returns to 1.
		if (rewardVideoSeenSpeedUp && curRewardTimeSpeedUp > UnityRemoteSettings.adsTimeRewardSeconds) {
			rewardVideoSeenSpeedUp = false;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = true;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.TimeText = string.Empty;
			H_Core.Singletoon.SetSlowMo_nonstatc (1f);
		}

		frameCount+=Time.fixedDeltaTime;

		// Once frameCount passes 5, this check runs every frame until a placement is missing and
		// gets re-requested.
		if (frameCount > 5f) {
			if(!Chartboost.hasInterstitial(CBLocation.MainMenu) || !Chartboost.hasRewardedVideo(CBLocation.ItemStore))
			{
			if(!Chartboost.hasInterstitial(CBLocation.MainMenu))
				Chartboost.cacheInterstitial (CBLocation.MainMenu);
			
			if(!Chartboost.hasRewardedVideo(CBLocation.ItemStore))
				Chartboost.cacheRewardedVideo (CBLocation.ItemStore);

			frameCount = 0;
			}
		}
	}

	private void UpdateTimeReward()
	{
		if (rewardVideoSeenSpeedUp && !blockSpeedUpAdv)
		{
			// Example: 300 - 75.4 = 224.6 seconds left, shown as "3:44".
			var secondsWithTimeScale = UnityRemoteSettings.adsTimeRewardSeconds - curRewardTimeSpeedUp;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = false;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.TimeText = Mathf.Floor(secondsWithTimeScale / 60).ToString("0") + ":" + Mathf.Floor(secondsWithTimeScale % 60).ToString("00");
		}
	}

	private void CheckTrialTime()
	{
		UpdateTrialSpeedUp ();
		UpdateTrialPercs ();
	}

	/// <summary>
	/// The trial counts down in unscaled time. When the saved time reaches zero, this shows the
	/// watch-ad button, resets speed to 1 and marks the trial ended; that also happens if the trial
	/// never started but the saved time is already zero or below.
	/// </summary>
	private void UpdateTrialSpeedUp()
	{
		if (blockSpeedUpAdv)
			return;

		if (trialSpeedUpStarted && !trialSpeedUpEnded)
		{
			data.freeUsageTimeSpeedUp -= Time.unscaledDeltaTime;
		}

		if (data.freeUsageTimeSpeedUp <= 0 && !trialSpeedUpEnded) {
			NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = true;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.TimeText = string.Empty;
			H_Core.Singletoon.SetSlowMo_nonstatc (1f);
			trialSpeedUpEnded = true;
		}

		// Example: 95.7 seconds left is drawn as "1:35".
		if (trialSpeedUpStarted && !trialSpeedUpEnded)
			NEW_UI_aditional.singletne.SpeedUpAdTimer.TimeText = Mathf.Floor (data.freeUsageTimeSpeedUp / 60).ToString ("0") + ":" + Mathf.Floor (data.freeUsageTimeSpeedUp % 60).ToString ("00");
	}

	/// <summary>
	/// Works like UpdateTrialSpeedUp but for the faction perk timer, and leaves the time scale
	/// alone.
	/// </summary>
	private void UpdateTrialPercs()
	{
		if (blockPercsAdv)
			return;

		if (trialPercsStarted && !trialPercsEnded)
		{
			data.freeUsageTimePercs -= Time.unscaledDeltaTime;
		}

		if (data.freeUsageTimePercs <= 0 && !trialPercsEnded) {
			trialPercsEnded = true;
			QWEST_window.singletone.FactionPerkAdTimer.TimeText = string.Empty;
			QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = true;
		}

		if (trialPercsStarted && !trialPercsEnded) 
		{
			string timeText = Mathf.Floor (data.freeUsageTimePercs / 60).ToString ("0") + ":" + Mathf.Floor (data.freeUsageTimePercs % 60).ToString ("00");
			QWEST_window.singletone.FactionPerkAdTimer.TimeText = timeText;
		}
	}

	/// <summary>
	/// A full version or no-ads purchase stops everything. Otherwise each pack stops its own
	/// rewarded ad and interstitials, a Resume call runs only where no purchase covers that
	/// feature, and interstitials are unblocked only when nothing at all was bought.
	/// </summary>
	public void LoadUnlocks()
	{
		SaveDataPurchases purchases = SavesManager.Profile.purchases;

		if (purchases.fullVersionPurchased == SaveDataPurchases.PurchaseStatus.Purchased || purchases.noAdsPurchased == SaveDataPurchases.PurchaseStatus.Purchased) {
			StopAllAdv ();
			StopIntestitial ();
		} else {
			if (purchases.shipsPurchased == SaveDataPurchases.PurchaseStatus.Purchased) {
				StopSpeedUpAdv ();
				StopIntestitial ();
			}

			if (purchases.legendsPurchased == SaveDataPurchases.PurchaseStatus.Purchased) {
				StopPercsAdv ();
				StopIntestitial ();
			}

			if (purchases.wasGoldPurchased == true || purchases.mapsPurchased == SaveDataPurchases.PurchaseStatus.Purchased) {
				StopIntestitial ();
			}

			if (purchases.shipsPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.fullVersionPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.noAdsPurchased != SaveDataPurchases.PurchaseStatus.Purchased) {
				ResumeSpeedUpAdv ();
			}

			if (purchases.legendsPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.fullVersionPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.noAdsPurchased != SaveDataPurchases.PurchaseStatus.Purchased) {
				ResumePercsAdv ();
			}

			if (purchases.shipsPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.legendsPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.fullVersionPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.noAdsPurchased != SaveDataPurchases.PurchaseStatus.Purchased &&
				purchases.wasGoldPurchased != true && purchases.mapsPurchased != SaveDataPurchases.PurchaseStatus.Purchased){
				blockIntestitial = false;
			}
		}
	}

	/// <summary>
	/// Once the perk trial is spent, leaving town drops the perk reward, so the next perk use needs
	/// a new video.
	/// </summary>
	public void LeaveTown()
	{
		if(!trialPercsEnded || blockPercsAdv)
			return;
		
		rewardVideoSeenPerc = false;
		QWEST_window.singletone.FactionPerkAdTimer.TimeText = string.Empty;
		QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = true;
	}

	public bool GetWasShownVideo()
	{
		return wasShownVideo;
	}

	/// <summary>
	/// Returns the perk trial to not-begun without touching the saved time.
	/// </summary>
	public void SetLeftTrialTimePercs()
	{
		trialPercsEnded = false;
		trialPercsStarted = false;
	}

	/// <summary>
	/// A value equal to the saved time means the trial is untouched, zero or below means it is used
	/// up, and anything else means it is running; with 120 saved, passing 120 gives not-begun and
	/// passing 45 gives running with 45 seconds left. LoadUnlocks then runs again because the
	/// Resume methods depend on the ended flag.
	/// </summary>
	public void SetLeftTrialTimePercs(float timeLeft)
	{
		if (timeLeft == data.freeUsageTimePercs) {
			trialPercsEnded = false;
			trialPercsStarted = false;
		} else if (timeLeft <= 0) {
			trialPercsEnded = true;
			trialPercsStarted = true;
			QWEST_window.singletone.FactionPerkAdTimer.TimeText = string.Empty;
			QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = true;
		} else
		{
			trialPercsEnded = false;
			trialPercsStarted = true;
		}

		data.freeUsageTimePercs = timeLeft;

		LoadUnlocks ();
	}

	public void SetLeftTrialTimeSpeedUp()
	{
		trialSpeedUpEnded = false;
		trialSpeedUpStarted = false;
	}

	/// <summary>
	/// Same state rules as the perk overload, applied to the speed-up trial and its timer UI.
	/// </summary>
	public void SetLeftTrialTimeSpeedUp(float timeLeft)
	{
		if (timeLeft == data.freeUsageTimeSpeedUp) {
			trialSpeedUpEnded = false;
			trialSpeedUpStarted = false;
		} else if (timeLeft <= 0) {
			trialSpeedUpEnded = true;
			trialSpeedUpStarted = true;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = true;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.TimeText = string.Empty;
		} else
		{
			trialSpeedUpEnded = false;
			trialSpeedUpStarted = true;
		}

		data.freeUsageTimeSpeedUp = timeLeft;

		LoadUnlocks ();
	}

	/// <summary>
	/// Offers a no-ads purchase through BlockAllAdvertising, unless a rewarded video was shown or
	/// interstitials are already blocked.
	/// </summary>
	public void AdvOver () {
		wasShownVideo = false;

		if(!rewardVideoShown && !blockIntestitial)
			H_Message.ShowMessage("DisableAdv","yes","no",BlockAllAdvertising);
	}

	/// <summary>
	/// Also called when no video is cached or Fyber reports none, so in those cases the reward is
	/// granted without a video; Heal sets no flag and goes straight to CallFunkBack.
	/// </summary>
	private void AdvOverFyber()
	{
		switch (fromFunc) 
		{

		case RewardType.Perk:
			rewardVideoSeenPerc = true;
			QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = false;
			break;

		case RewardType.SpeedUp:
			curRewardTimeSpeedUp = 0;
			rewardVideoSeenSpeedUp = true;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = false;
			break;
		}

		CallFunkBack ();
	}

	public void StopAllAdv()
	{
		StopSpeedUpAdv ();
		StopPercsAdv ();
		StopIntestitial ();
	}

	/// <summary>
	/// Hides both the watch-ad button and the countdown, so no timer stays on screen for a bought
	/// feature.
	/// </summary>
	public void StopSpeedUpAdv()
	{
		blockSpeedUpAdv = true;
		NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = false;
		NEW_UI_aditional.singletne.SpeedUpAdTimer.TimeText = string.Empty;
	}

	public void StopPercsAdv()
	{
		blockPercsAdv = true;
		QWEST_window.singletone.FactionPerkAdTimer.TimeText = string.Empty;
		QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = false;
	}

	public void StopIntestitial()
	{
		blockIntestitial = true;
	}

	/// <summary>
	/// Acts only after the free trial is used up and when remote settings allow ads, so a running
	/// trial keeps its timer display.
	/// </summary>
	private void ResumeSpeedUpAdv()
	{
		if(!trialSpeedUpEnded || UnityRemoteSettings.isAdsDisabled)
			return;

		blockSpeedUpAdv = false;
		NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = true;
	}

	private void ResumePercsAdv()
	{
		if(!trialPercsEnded || UnityRemoteSettings.isAdsDisabled)
			return;
		
		blockPercsAdv = false;
		QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = true;
	}

	private void HideAdvSimbols()
	{
		NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = false;
		NEW_UI_aditional.singletne.SpeedUpAdTimer.TimeText = string.Empty;
		QWEST_window.singletone.FactionPerkAdTimer.TimeText = string.Empty;
		QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = false;
	}

	private void BlockAllAdvertising()
	{
		ShopDialogNew.ActivateShopAccepted ("free_version_no_ads");
	}

	/// <summary>
	/// Returns true when the caller may apply the effect now: on the first use, which starts the
	/// trial, or when the feature is already free through a running trial, reward, block or remote
	/// disabling. It returns false when a prompt or video was started or one is loading, and the
	/// effect then arrives later through CallFunkBack. Example: the first speed-up tap returns
	/// true; after the trial ends, a tap shows the prompt while messagesSpeedUpLeft is above zero,
	/// and afterwards goes straight to the video.
	/// </summary>
	public bool IfRewardVideoSeen(RewardType func, float aditionalParametrs)
	{
		if (advertisingLoading)
			return false;

		fromFunc = func;

		switch (fromFunc) 
		{
		case RewardType.Perk:
			if ((!trialPercsStarted || trialPercsEnded) && !UnityRemoteSettings.isAdsDisabled && !rewardVideoSeenPerc && !blockPercsAdv)
			{
				if (!trialPercsStarted){
					trialPercsStarted = true;
					return true;
				}

				fraction = (int)aditionalParametrs;
				// The counter drops when the prompt is shown, whatever the player answers.
				if (data.messagesPercLeft > 0) {
					H_Message.ShowMessage ("WatchVideoPerc", "yes", "no", ShowRewardVideoWithChecking);
					this.data.messagesPercLeft--;
				} else {
					ShowRewardVideoWithChecking ();
				}

			}
			else
				return true;
			break;

		case RewardType.SpeedUp:
			if ((!trialSpeedUpStarted || trialSpeedUpEnded) && !UnityRemoteSettings.isAdsDisabled && !rewardVideoSeenSpeedUp && !blockSpeedUpAdv)
			{
				if (!trialSpeedUpStarted){
					ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);
					trialSpeedUpStarted = true;
					return true;
				}


				targetTimeScale = aditionalParametrs;
				if (data.messagesSpeedUpLeft > 0) {
					H_Message.ShowMessage ("WatchVideoSpeedUp", "yes", "no", ShowRewardVideoWithChecking);
					this.data.messagesSpeedUpLeft--;
				} else {
					ShowRewardVideoWithChecking ();
				}
			}
			else
			{
				ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);
				return true;
			}
			break;

		// Heal has no trial or gate, so it always returns false and heals only through the
		// callback.
		case RewardType.Heal:
			rankCrew = (int)aditionalParametrs;
			if (data.messagesHealLeft > 0) {
				H_Message.ShowMessage ("WatchVideoHeal", "yes", "no", ShowRewardVideoWithChecking);
				this.data.messagesHealLeft--;
			} else {
				ShowRewardVideoWithChecking ();
			}
			break;
		}

		return false;
	}

	/// <summary>
	/// Skipped while purchases block it, within 600 seconds of the last one, when remote settings
	/// disable ads, or before the player has visited the shop.
	/// </summary>
	public void ShowInterstitialVideo()
	{
		if (blockIntestitial || curInterstitialTime < timeInterstitial || UnityRemoteSettings.isAdsDisabled || !data.wasInShop) {
			Debug.Log ("InterstitialVideo Blocked");
			return;
		}

		Debug.Log ("Showing interstitial. Current advertiser: " + curAdvertiserInterstitial);
		
		// The advertiser flips on every call, even when Chartboost had nothing cached; starting
		// from Fyber, calls go Fyber, Chartboost, Fyber.
		switch (curAdvertiserInterstitial) 
		{
		case Advertiser.Chartboost:
			ShowCharboostInterstitial ();
			curAdvertiserInterstitial = Advertiser.Fyber;
			break;
		case Advertiser.Fyber:
			ShowFyberVideoInterstitial ();
			curAdvertiserInterstitial = Advertiser.Chartboost;
			break;
		}
	}

	private void ShowRewardVideoWithChecking()
	{
		// Checks the connection first. advertisingLoading is set before the request so repeated
		// taps are refused while the video loads.
		InternetChecker.Instance.Check (success => {

			if (success == true) {
			if (HasCachedRewardVideo ()) {
				advertisingLoading = true;
				ShowRewardVideo ();
			} else {
				AdvOverFyber ();
			}
			} else {
				H_Message.ShowMessage("no_internet_connection", "Ok");			
			}
		});
	}

	private bool HasCachedRewardVideo()
	{
		return CacheManager.HasCachedVideos ();
	}

	private void ShowRewardVideo()
	{
		Debug.Log ("Showing rewarded video. Current advertiser: " + Advertiser.Fyber);
	
		ShowFyberRewarderVideo ();
	}
		
	public void ShowCharboostInterstitial()
	{
		Debug.Log ("Showing chartboost interstitial video");

		// When nothing is cached it only requests caching, so the cooldown is not reset and the
		// next eligible call goes to Fyber.
		if (Chartboost.hasInterstitial (CBLocation.MainMenu)) {
			curInterstitialTime = 0;
			wasShownVideo = true;
			Chartboost.showInterstitial (CBLocation.MainMenu);
		} else
			Chartboost.cacheInterstitial (CBLocation.MainMenu);
	}

	public void ShowFyberVideoInterstitial()
	{
		Debug.Log ("Showing fyber interstitial video");
		// Nothing plays here; OnFyberAdAvailable starts the ad as soon as one arrives, and
		// OnFyberAdFinished resets the cooldown.
		InterstitialRequester.Create ().Request ();
	}

	public void ShowFyberRewarderVideo()
	{
		Debug.Log ("Showing fyber rewarded video");
		RewardedVideoRequester.Create ().Request ();

	}

	/// <summary>
	/// Applies the reward stored in fromFunc, using the value captured when the request was made.
	/// </summary>
	private void CallFunkBack()
	{
		switch (fromFunc) 
		{
		case RewardType.Perk:
			QWEST_window.singletone.CALL_SPEC (fraction);
			break;

		case RewardType.SpeedUp:
			ButtonSpeedUpDown.singletone.SetSlowMo_nonstatc(targetTimeScale);
				break;

		case RewardType.Heal:
			ConfigTeamMobile.singleton.teamManageShip.HealForVideo(rankCrew);
			break;
		}
	}

	#region FYBER_CALLBACKS

	/// <summary>
	/// Every handler added here is removed in OnDisable, so a disabled object gets no SDK
	/// callbacks.
	/// </summary>
	private void OnEnable() {
		// Add listeners to plugin callbacks.
		FyberCallback.NativeError          += OnFyberNativeExceptionReceived;
		FyberCallback.AdStarted            += OnFyberAdStarted;
		FyberCallback.AdFinished           += OnFyberAdFinished;
		FyberCallback.AdAvailable          += OnFyberAdAvailable;
		FyberCallback.AdNotAvailable       += OnFyberAdNotAvailable;
		FyberCallback.RequestFail          += OnFyberRequestFail;

		//Chartboost callbacks
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
	}

	private void OnDisable() {
		FyberCallback.NativeError          -= OnFyberNativeExceptionReceived;
		FyberCallback.AdStarted            -= OnFyberAdStarted;
		FyberCallback.AdFinished           -= OnFyberAdFinished;
		FyberCallback.AdAvailable          -= OnFyberAdAvailable;
		FyberCallback.AdNotAvailable       -= OnFyberAdNotAvailable;
		FyberCallback.RequestFail          -= OnFyberRequestFail;

		//Chartboost callbacks
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
	}

	public void OnFyberNativeExceptionReceived(string message) {
		Debug.LogError("Fyber.OnNativeExceptionReceivedFromSDK: " + message);
	}

	/// <summary>
	/// References are dropped once an ad starts, because each Ad is started only once.
	/// </summary>
	private void OnFyberAdStarted(Ad ad) {
		wasShownVideo = true;

		if (ad.AdFormat == AdFormat.INTERSTITIAL ) {
			interstitialAd = null;
		}

		if (ad.AdFormat == AdFormat.REWARDED_VIDEO) {
			rewardVideoShown = true;
			rewardAd = null;
		}
	}

	private void OnFyberAdFinished(AdResult result) {
		Debug.Log ("fyber ad finished: " + result.AdFormat);
		if ( result.AdFormat == AdFormat.INTERSTITIAL ) {
			curInterstitialTime = 0;
			wasShownVideo = true;
		}

		if ( result.AdFormat == AdFormat.REWARDED_VIDEO ) {
			advertisingLoading = false;
			ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);

			// A reward is granted only on status OK with the CLOSE_FINISHED message; any other
			// close just ends loading.
			if (result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED") {
				AdvOverFyber ();
			}
		}
	}

	/// <summary>
	/// Starts each ad as soon as it is available, so a request is in effect a show.
	/// </summary>
	private void OnFyberAdAvailable(Ad ad) {
		// If there is an ad to display
		if ( ad.AdFormat == AdFormat.INTERSTITIAL ) {
			interstitialAd = ad;
			interstitialAd.Start();
		}

		if ( ad.AdFormat == AdFormat.REWARDED_VIDEO ) {
			rewardAd = ad;
			rewardAd.Start();
		}
	}

	private void OnFyberAdNotAvailable(AdFormat adFormat) {
		if ( adFormat == AdFormat.INTERSTITIAL ) {
			interstitialAd = null;
		}

		// With no rewarded video available, loading ends and the reward is granted anyway through
		// AdvOverFyber.
		if ( adFormat == AdFormat.REWARDED_VIDEO ) {
			advertisingLoading = false;
			rewardAd = null;
			ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);
			AdvOverFyber ();
		}
	}

	/// <summary>
	/// Clears the loading flag so the player can retry after a failed request.
	/// </summary>
	void OnFyberRequestFail(RequestError error) {
		Debug.Log("OnRequestError: "+error.Description);
		advertisingLoading = false;
		ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);
	}
	#endregion

	#region Chartboost callbacks	
	/// <summary>
	/// Grants the same rewards as AdvOverFyber and also ends loading.
	/// </summary>
	private void didCompleteRewardedVideo(CBLocation location, int reward) 
	{
		advertisingLoading = false;
		ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);
		Debug.Log("Cgartboost ok");

		switch (fromFunc) 
		{
		case RewardType.Perk:
			rewardVideoSeenPerc = true;
			QWEST_window.singletone.FactionPerkAdTimer.WatchAdVisibility = false;
			break;

		case RewardType.SpeedUp:
			curRewardTimeSpeedUp = 0;
			rewardVideoSeenSpeedUp = true;
			NEW_UI_aditional.singletne.SpeedUpAdTimer.WatchAdVisibility = false;
			break;
		}
		
		CallFunkBack ();
	}

	/// <summary>
	/// Dismiss and close only end loading and grant nothing.
	/// </summary>
	private void didDismissRewardedVideo(CBLocation location) {
		ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);
		advertisingLoading = false;
	}
	
	private void didCloseRewardedVideo(CBLocation location) 
	{
		ButtonSpeedUpDown.singletone.UpdateAdvIcon (false);
		advertisingLoading = false;
	}
	#endregion
}
