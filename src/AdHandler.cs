/*
 * Wraps the AdmobAd plugin in static state for one banner slot and one interstitial. init
 * subscribes the handlers, and they keep the flags in step with the plugin: a banner becomes ready
 * on OnReceiveAd, and an interstitial moves from idle to loading to ready and back to idle.
 * Callers load or reuse a banner with showAdvert or showLargeBanner, take it down with hideAdvert
 * or destroyAdvertAndPreload, and show interstitials through showInterstitialIfReady.
 */
using UnityEngine;


public class AdHandler
{
	
	/// <summary>
	/// When false, init, OnAdShown and the show, hide and load methods return before they call the
	/// plugin.
	/// </summary>
	private static bool isEnabled = true;
		
	public static bool initialised;
	/// <summary>
	/// Both flags false means idle, loading means a request is pending, and ready means one can be
	/// shown. Together they stop a second load from starting while one is pending.
	/// </summary>
	public static bool interstitialReady;
	public static bool interstitialLoading;
	public static bool wait_for_interstitial;
	
	private static bool _bannerIsShowing;
	private static bool _bannerIsReady;
	
	/// <summary>
	/// Tells whether the loaded banner is the medium rectangle; each banner method reuses the
	/// loaded banner only when it is the kind that method wants.
	/// </summary>
	public static bool lastWasBig;
	/// <summary>
	/// Holds the last requested visibility; OnAdShown hides any banner that appears while this is
	/// false.
	/// </summary>
	private static bool adShouldShow;
	private static bool didHide;

	public static bool bannerIsShowing {
		get { return _bannerIsShowing; }
	}
	public static bool bannerIsReady
	{
		get { return _bannerIsReady; }
	}
	
	public static void init (bool force=false) {
		if (!isEnabled)
			{ return; }

		if (!initialised || force)
		{
			initialised = true;
			
			AdmobAdAgent.OnFailedToReceiveAd 						+= HandleAdmobAdAgentOnFailedToReceiveAd;
			AdmobAdAgent.OnFailedToReceiveAdInterstitial 			+= HandleAdmobAdAgentOnFailedToReceiveAdInterstitial;
			AdmobAdAgent.OnDismissScreenInterstitial 				+= HandleAdmobAdAgentOnDismissScreenInterstitial;
			AdmobAdAgent.OnReceiveAdInterstitial 					+= HandleAdmobAdAgentOnReceiveAdInterstitial;
			AdmobAdAgent.OnPresentScreenInterstitial 				+= HandleOnPresentScreenInterstitial;
			AdmobAdAgent.OnLeaveApplicationInterstitial 			+= HandleOnLeaveApplicationInterstitial;
			AdmobAdAgent.OnAdShown 									+= HandleAdmobAdAgentOnAdShown;
			AdmobAdAgent.OnReceiveAd 								+= HandleAdmobAdAgentOnReceiveAd;
		}
	}
	
	
	static void HandleOnLeaveApplicationInterstitial ()
	{
		wait_for_interstitial = false;
	}
	
	static void HandleOnPresentScreenInterstitial ()
	{
		interstitialReady = false;
	}
	
	static void HandleAdmobAdAgentOnReceiveAd ()
	{
		quickDebug("is ready");
		_bannerIsReady = true;
	}
	
	static void HandleAdmobAdAgentOnAdShown ()
	{
		if (!isEnabled)
			{ return; }

		quickDebug("onshown");
		if (!adShouldShow) {
			hideAdvert();
		} else {
			quickDebug("is showing");
			_bannerIsShowing = true;
		}
	}
	
	static void HandleAdmobAdAgentOnReceiveAdInterstitial ()
	{
		interstitialReady = true;
		interstitialLoading = false;
	}
	
	static void HandleAdmobAdAgentOnFailedToReceiveAdInterstitial (string err)
	{
		Debug.LogWarning("Failed to recieve Interstitial Ad: Error: " + err);
		
		if (GoogleAnalytics.Instance != null)
			GoogleAnalytics.Instance.LogEvent("Error ", "Failed to recieve AdMob Interstitial: " + err);
		
		interstitialReady = false;
		interstitialLoading = false;
	}
	
	static void HandleAdmobAdAgentOnFailedToReceiveAd (string err)
	{
		_bannerIsReady = false;
		Debug.LogWarning("Failed to recieve Banner Ad: Error: " + err);
		
		if (GoogleAnalytics.Instance != null)
			GoogleAnalytics.Instance.LogEvent("Error", "Failed to recieve AdMob Banner: " + err);
	}
	
	/// <summary>
	/// Resets the game's interstitial timer, then preloads the next interstitial.
	/// </summary>
	static void HandleAdmobAdAgentOnDismissScreenInterstitial ()
	{
		if (GameManager.Instance != null)
			GameManager.Instance.resetInterstitialTimer();
		
		showInterstitial(true);
	}
	
	public static void showInterstitialIfReady()
	{		
		if (interstitialReady)
		{
			wait_for_interstitial = true;
			showInterstitial();
		}
		else
		{
			wait_for_interstitial = false;
		}
	}
	
	/// <summary>
	/// With hide true it only preloads, and only when idle. With hide false it shows a ready
	/// interstitial, or preloads if idle, so a call while loading does nothing.
	/// </summary>
	public static void showInterstitial(bool hide = false)
	{		
		if (!isEnabled)
			{ return; }

		if (hide)
		{
		  	if (!interstitialLoading && !interstitialReady) {
				interstitialLoading = true;
				AdmobAd.Instance().LoadInterstitialAd(hide);
			}
		}
		else
		{
			if (interstitialReady)
			{
				interstitialReady = false;
				interstitialLoading = false;
				
				AdmobAd.Instance().ShowInterstitialAd();
			}
		  	else if (!interstitialLoading && !interstitialReady)
			{
				showInterstitial(true);
			}
		}
	}

	private static int getScreenSize()
	{
		return GameManager.getScreenSize();
	}
	
	public static void showAdvert(bool top = true, bool doShow = true)
	{
		// After any purchase no banner is loaded, and the first such call hides the current one.
		if (IAB_Manager.boughtOneThing())
		{
			if (!didHide) {
				didHide = true;
				hideAdvert();
			}
			return;
		}
		
		if (!isEnabled)
			{ return; }

		// A ready small banner is moved to the requested edge; otherwise a new SmartBanner is
		// loaded, passing !doShow.
		if (!lastWasBig && bannerIsReady)
		{
			if (top) {
				quickDebug("Loading top ad...");
				AdmobAd.Instance().RepositionBannerAd(AdmobAd.AdLayout.TopCenter);
			} else {
				quickDebug("Loading bottom ad...");
				AdmobAd.Instance().RepositionBannerAd(AdmobAd.AdLayout.BottomCenter);
			}
		}
		else
		{
			// Cleared so that ShowBannerAd below is skipped until OnReceiveAd marks the new banner
			// ready.
			_bannerIsReady = false;
			if (top) {
				quickDebug("Loading top ad...");
				AdmobAd.Instance().LoadBannerAd((getScreenSize() > 1) ? AdmobAd.BannerAdType.SmartBanner : AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.TopCenter, !doShow);
			} else {
				quickDebug("Loading bottom ad...");
				AdmobAd.Instance().LoadBannerAd((getScreenSize() > 1) ? AdmobAd.BannerAdType.SmartBanner : AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.BottomCenter, !doShow);
			}
		}
		lastWasBig = false;
		
		adShouldShow = doShow;
		
		if (doShow)
		{
			quickDebug("Showing Banner Ad");
			if (_bannerIsReady) {
				quickDebug("Nope it's not ready");
				AdmobAd.Instance().ShowBannerAd();
			}
		}
	}
	
	public static void hideAdvert()
	{
		if (!isEnabled)
			{ return; }

		quickDebug("Hiding banner ad.");
		AdmobAd.Instance().HideBannerAd();
		adShouldShow = false;
		_bannerIsShowing = false;
	}
	
	/// <summary>
	/// The follow-up showAdvert(true, false) loads a fresh top banner with adShouldShow false,
	/// ready for a later showAdvert to reuse.
	/// </summary>
	public static void destroyAdvertAndPreload()
	{
		if (!isEnabled)
			{ return; }

		quickDebug("Destroy Banner ad");
		AdmobAd.Instance().DestroyBannerAd();
		
		adShouldShow = false;
		_bannerIsShowing = false;
		_bannerIsReady = false;
		
		showAdvert(true, false);
	}
	
	public static void showLargeBanner(float inOffset, bool doShow=true)
	{
		if (!isEnabled)
			{ return; }

		// When showing, x is the floored offset and y is 0; for example, inOffset 12.7 gives x 12.
		if (lastWasBig && _bannerIsReady)
		{
		}
		else
		{
			lastWasBig = true;
			_bannerIsReady = false;
			AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.MediumRectangle, AdmobAd.AdLayout.Custom, !doShow);
		}
		
		adShouldShow = doShow;
		
		if (doShow)
		{
			if (bannerIsReady)
			{
				AdmobAd.Instance().ShowBannerAd();
				quickDebug("Showing large ad");
			}
			AdmobAd.Instance().RepositionBannerAd(AdmobAd.AdLayout.Custom,Mathf.FloorToInt(inOffset),0);			
		}
	}
	
	/// <summary>
	/// The body is empty, so every quickDebug message is discarded.
	/// </summary>
	public static void quickDebug(string inString) {
	}
}
