using System;
using System.Reflection;
using Android.App;
using Android.Gms.Ads;
using com.alremex.meat;
using com.alremex.meat.platform.android;
using com.alremex.meat.platform.xna;
using Xunit;

namespace FlappingBird.Tests
{
	public class AdMobPlatformTests
	{
		static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		static AndroidAdMobPlatform LaidOut(Activity activity)
		{
			new AndroidPlatform(activity);
			AndroidAdMobPlatform ads = new AndroidAdMobPlatform(activity);
			MEAT.Platform.Ads = ads;
			ads.LayoutViews(null);
			return ads;
		}

		[Fact]
		public void BannerIsLoadedHiddenUntilShownAndMeasuredAtTheBottom()
		{
			Activity activity = new Activity();
			AndroidAdMobPlatform ads = LaidOut(activity);
			Assert.Equal(0, ads.BannerHeight);
			ads.InitBanner("banner");
			AdView banner = Field<AdView>(ads, "banner");
			// Loaded but not shown: the layout pass hides it again, and MenuMovie sees no banner.
			Assert.True(ads.BannerLoaded);
			Assert.False(ads.BannerIsShown);
			Assert.Equal(Android.Views.ViewStates.Gone, banner.Visibility);
			Assert.Equal(100, ads.BannerHeight);
			Assert.Equal(640, ads.BannerWidth);
			ads.ShowBannerBottom();
			Assert.True(ads.BannerIsShown);
			Assert.Equal(Android.Views.ViewStates.Visible, banner.Visibility);
			Assert.Equal(100, banner.Height);
			Assert.Equal(2, banner.Requests);
			ads.RemoveBanner();
			Assert.False(ads.BannerIsShown);
			Assert.Equal(0, banner.Height);
		}

		[Fact]
		public void InterstitialKeepsItsIntervalAndPausesTheMovieUntilClosed()
		{
			Activity activity = new Activity();
			AndroidAdMobPlatform ads = LaidOut(activity);
			Assert.Throws<NullReferenceException>(() => ads.ShowInterstitial(true, true, true));
			RecordingMovie movie = new RecordingMovie();
			ads.LoadInterstitial("interstitial");
			Assert.True(ads.InterstitialLoaded);
			InterstitialAd first = Field<InterstitialAd>(ads, "interstitial");
			Assert.True(ads.ShowInterstitial(false, true, true));
			Assert.True(movie.paused);
			first.Dismiss();
			Assert.False(movie.paused);
			// Reloaded on close, but the interval holds a second one back unless it is forced.
			Assert.NotSame(first, Field<InterstitialAd>(ads, "interstitial"));
			Assert.True(ads.InterstitialLoaded);
			Assert.False(ads.ShowInterstitial(false, false, false));
			InterstitialAd second = Field<InterstitialAd>(ads, "interstitial");
			Assert.True(ads.ShowInterstitial(true, false, false));
			Assert.False(movie.paused);
			second.Dismiss();
			// Without reload the shown ad is spent: the next show loads another instead.
			Assert.False(ads.ShowInterstitial(true, false, false));
			Assert.NotSame(second, Field<InterstitialAd>(ads, "interstitial"));
		}

		[Fact]
		public void LauncherStartsTheGameQuittingEndsItAndPauseAndDestroyReachTheBanner()
		{
			XnaPlatform.StorageFolder = GameRun.NewStorage();
			using (System.Threading.Timer quit = new System.Threading.Timer(state => MEAT.Platform.QuitApp(), null, 4000, System.Threading.Timeout.Infinite))
			{
				Activity activity = AndroidHost.Launcher.Start();
				Assert.IsType<GameTemplate.MonoGameActivity>(activity);
				Assert.IsType<com.alremex.flappingbird.FlappingBirdMovie>(Movie.movie);
				Assert.True(activity.IsFinishing);
				AndroidAdMobPlatform ads = Field<AndroidAdMobPlatform>(activity, "ad_platform");
				Assert.Same(ads, MEAT.Platform.Ads);
				AdView banner = Field<AdView>(ads, "banner");
				Assert.True(banner.Paused);
				Assert.True(banner.Destroyed);
			}
		}

		[Fact]
		public void LifecycleCallsReachTheBanner()
		{
			Activity activity = new Activity();
			AndroidAdMobPlatform ads = LaidOut(activity);
			ads.Pause();
			ads.InitBanner("banner");
			AdView banner = Field<AdView>(ads, "banner");
			ads.Pause();
			Assert.True(banner.Paused);
			ads.Resume();
			Assert.False(banner.Paused);
			ads.Destroy();
			Assert.True(banner.Destroyed);
		}
	}
}
