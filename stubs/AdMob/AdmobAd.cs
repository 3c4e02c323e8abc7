// Stand-in for the AdMob plugin's AdmobAd: keeps the banner's and the interstitial's state, prints what an ad network would show, and answers through AdmobAdAgent on a later frame; no network.
using UnityEngine;

public class AdmobAd {
	public enum AdLayout { TopCenter, BottomCenter, Custom }
	public enum BannerAdType { SmartBanner, MediumRectangle }

	private static AdmobAd instance;

	private string bannerID;
	private string interstitialID;

	private int bannerRequest;
	private bool bannerLoaded;
	private bool bannerShowing;	// a loaded banner not showing is hidden
	private BannerAdType bannerType;
	private AdLayout bannerLayout;
	private int bannerX;
	private int bannerY;

	private bool interstitialLoaded;

	public static AdmobAd Instance () {
		if (instance == null)
			instance = new AdmobAd();
		return instance;
	}

	public void Init (string bannerID, string interstitialID) {
		this.bannerID = bannerID;
		this.interstitialID = interstitialID;
	}

	private string where () {
		if (bannerLayout == AdLayout.Custom)
			return "Custom (" + bannerX + ", " + bannerY + ")";
		return bannerLayout.ToString();
	}

	/// <summary>
	/// Replaces the banner; the reply, a frame later, loads it and shows it unless hide.
	/// </summary>
	public void LoadBannerAd (BannerAdType type, AdLayout layout, bool hide) {
		int request = ++bannerRequest;
		bannerLoaded = false;
		bannerShowing = false;
		bannerType = type;
		bannerLayout = layout;
		if (string.IsNullOrEmpty(bannerID)) {
			AdmobAdAgent.Later(1, delegate { AdmobAdAgent.FailedToReceiveAd("Invalid ad unit id"); });
			return;
		}
		AdmobAdAgent.Later(1, delegate {
			if (request != bannerRequest)
				return;
			bannerLoaded = true;
			AdmobAdAgent.ReceiveAd();
			if (!hide) {
				bannerShowing = true;
				Debug.Log("[AdMob] banner " + bannerType + " shown at " + where() + " (unit " + bannerID + ")");
				AdmobAdAgent.AdShown();
			}
		});
	}

	public void ShowBannerAd () {
		if (!bannerLoaded)
			return;
		bannerShowing = true;
		Debug.Log("[AdMob] banner " + bannerType + " shown at " + where() + " (unit " + bannerID + ")");
		AdmobAdAgent.Later(1, delegate { AdmobAdAgent.AdShown(); });
	}

	public void HideBannerAd () {
		if (bannerShowing)
			Debug.Log("[AdMob] banner hidden");
		bannerShowing = false;
	}

	public void DestroyBannerAd () {
		if (bannerShowing)
			Debug.Log("[AdMob] banner removed");
		bannerRequest++;
		bannerLoaded = false;
		bannerShowing = false;
	}

	public void RepositionBannerAd (AdLayout layout) {
		RepositionBannerAd(layout, 0, 0);
	}

	public void RepositionBannerAd (AdLayout layout, int x, int y) {
		bannerLayout = layout;
		bannerX = x;
		bannerY = y;
		if (bannerShowing)
			Debug.Log("[AdMob] banner " + bannerType + " moved to " + where());
	}

	/// <summary>
	/// The reply, a frame later, loads the interstitial and shows it unless hide.
	/// </summary>
	public void LoadInterstitialAd (bool hide) {
		interstitialLoaded = false;
		if (string.IsNullOrEmpty(interstitialID)) {
			AdmobAdAgent.Later(1, delegate { AdmobAdAgent.FailedToReceiveAdInterstitial("Invalid ad unit id"); });
			return;
		}
		AdmobAdAgent.Later(1, delegate {
			interstitialLoaded = true;
			Debug.Log("[AdMob] interstitial loaded (unit " + interstitialID + ")");
			AdmobAdAgent.ReceiveAdInterstitial();
			if (!hide)
				ShowInterstitialAd();
		});
	}

	/// <summary>
	/// Shows a loaded interstitial full screen; it is presented a frame later and closed by the user the frame after.
	/// </summary>
	public void ShowInterstitialAd () {
		if (!interstitialLoaded)
			return;
		interstitialLoaded = false;
		Debug.Log("[AdMob] interstitial shown (unit " + interstitialID + ")");
		AdmobAdAgent.Later(1, delegate { AdmobAdAgent.PresentScreenInterstitial(); });
		AdmobAdAgent.Later(2, delegate {
			Debug.Log("[AdMob] interstitial closed");
			AdmobAdAgent.DismissScreenInterstitial();
		});
	}
}
