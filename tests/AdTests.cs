/*
 * Drives the ad handling through Game, which restores the statics and uses fresh prefs for every
 * test and returns only the log printed since the previous call, so each assertion reads the
 * output of its own commands. The tests call AdHandler's static methods between commands and then
 * tick frames, so that loads can finish and their results reach both the log and AdHandler's
 * flags.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class AdTests
	{
		[Fact]
		public void TheTopBannerIsAskedForAtStartAndShowsOnceLoaded()
		{
			Game.Start();
			Assert.True(AdHandler.initialised);
			Assert.False(AdHandler.bannerIsShowing);
			// Nothing is shown at start itself; two ticks let the banner requested at start load
			// and show at the top.
			string s = Game.Run("tick 2");
			Assert.Contains("[AdMob] banner SmartBanner shown at TopCenter", s);
			Assert.True(AdHandler.bannerIsReady && AdHandler.bannerIsShowing);
		}

		[Fact]
		public void ABannerArrivingAfterAHideIsHiddenAgain()
		{
			Game.Start();
			// The hide comes before the banner arrives, so the later arrival must not leave it on
			// screen: after three ticks it is logged as hidden and is not showing.
			AdHandler.hideAdvert();
			AdmobAd.Instance().ShowBannerAd();
			Assert.Contains("[AdMob] banner hidden", Game.Run("tick 3"));
			Assert.False(AdHandler.bannerIsShowing);
		}

		[Fact]
		public void BottomLargeAndPreloadedBanners()
		{
			Game.Start("tick 2");
			AdHandler.showAdvert(false);
			string s = Game.Run("tick 2");
			Assert.Contains("moved to BottomCenter", s);
			Assert.True(AdHandler.bannerIsShowing);
			// The offset of 12.7 is logged as 12 in the custom position, so the fraction is
			// dropped rather than rounded up to 13.
			AdHandler.showLargeBanner(12.7f);
			s = Game.Run("tick 2");
			Assert.Contains("[AdMob] banner MediumRectangle shown at Custom (12, 0)", s);
			Assert.True(AdHandler.lastWasBig);
			// A normal banner asked for after the large one is loaded, not the large one moved.
			AdHandler.showAdvert(false);
			Assert.Contains("[AdMob] banner SmartBanner shown at BottomCenter", Game.Run("tick 2"));
			// Destroying and preloading loads a new banner without showing it: three ticks log
			// nothing as shown, and the banner is ready but not showing until the next plain
			// showAdvert puts it at the top.
			AdHandler.destroyAdvertAndPreload();
			s = Game.Run("tick 3");
			Assert.DoesNotContain("shown", s);
			Assert.True(AdHandler.bannerIsReady);
			Assert.False(AdHandler.bannerIsShowing);
			AdHandler.showAdvert();
			Assert.Contains("[AdMob] banner SmartBanner shown at TopCenter", Game.Run("tick 2"));
		}

		[Fact]
		public void InGameAnInterstitialIsLoadedShownAfterTheIntervalAndLoadedAgainOnDismissalButNotForABuyer()
		{
			Game.Start();
			// No interstitial has been loaded yet, so asking to show one if it is ready does not
			// leave the handler waiting for one.
			AdHandler.showInterstitialIfReady();
			Assert.False(AdHandler.wait_for_interstitial);
			Assert.Contains("[AdMob] interstitial loaded (unit interstitial-unit)", Game.Run("click StuntMap", "tick 60"));
			AdHandler.showInterstitial(true);
			// After asking for a show, the interval is set to 1; 50 ticks then give exactly one
			// show and one load, with the load logged after the close, so loading again follows
			// dismissal.
			GameManager.Instance.interstitialInterval = 1f;
			string s = Game.Run("tick 50");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(s, "interstitial shown \\(unit interstitial-unit\\)"));
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(s, "interstitial loaded"));
			Assert.True(s.IndexOf("interstitial loaded") > s.IndexOf("interstitial closed"));
			Assert.True(AdHandler.interstitialReady);
			// After a purchase, a further 100 ticks show no interstitial.
			Game.Buy("bought_car_2");
			Assert.DoesNotContain("interstitial shown", Game.Run("tick 100"));
		}

		[Fact]
		public void AFailedLoadIsLoggedAndReportedAndLeavesNothingReady()
		{
			Game.Start("tick 2");
			// Initialising again with empty unit ids makes both following loads fail; each failure
			// goes to the log and to analytics, and no ready or loading flag stays set.
			AdmobAd.Instance().Init(string.Empty, string.Empty);
			AdHandler.destroyAdvertAndPreload();
			AdHandler.showInterstitial(true);
			string s = Game.Run("tick 2");
			Assert.Contains("Failed to recieve Banner Ad: Error: Invalid ad unit id", s);
			Assert.Contains("[Analytics] Error / Failed to recieve AdMob Banner: Invalid ad unit id", s);
			Assert.Contains("[Analytics] Error  / Failed to recieve AdMob Interstitial: Invalid ad unit id", s);
			Assert.False(AdHandler.bannerIsReady);
			Assert.False(AdHandler.interstitialReady);
			Assert.False(AdHandler.interstitialLoading);
		}

		[Fact]
		public void ABuyerSeesTheBannerHiddenOnceAndNoMoreAdverts()
		{
			Game.Start("tick 2");
			// Run with no commands only moves the output mark, so the next Run returns just what
			// the purchase and the adverts print.
			Game.Run();
			Assert.False(IAB_Manager.boughtOneThing());
			Game.Buy("bought_car_2");
			Assert.True(Instructor.isCarUnlocked(1, 0, 0f));
			AdHandler.showAdvert();
			string s = Game.Run("tick 2");
			AdHandler.showAdvert();
			s += Game.Run("tick 2");
			// The two showAdvert calls over four ticks give one hide and no show.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(s, "banner hidden"));
			Assert.DoesNotContain("shown", s);
			Assert.False(AdHandler.bannerIsShowing);
			Assert.DoesNotContain("interstitial", Game.Run("click StuntMap", "tick 60"));
		}
	}
}
