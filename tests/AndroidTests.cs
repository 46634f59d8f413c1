using System;
using System.Collections.Generic;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using System.IO;
using System.Threading;
using System.Reflection;
using Android.App;
using Android.Gms.Ads;
using com.alremex.meat;
using com.alremex.meat.platform.android;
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
			// Shown at the top, the banner attached once comes back.
			ads.ShowBannerTop();
			Assert.Equal(Android.Views.ViewStates.Visible, banner.Visibility);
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

		/// <summary>
		/// The program as the README starts it, in its own process: the language screen; the
		/// window losing and regaining the focus pauses and resumes the banner with the game; then
		/// "exit game" and "yes" end the activity and the game, and the launcher's pause and
		/// destroy reach the banner.
		/// </summary>
		[Fact]
		public void TheProgramStartsFocusPausesAndResumesItAndQuittingThroughTheMenuEndsItThenPauseAndDestroyReachTheBanner()
		{
			string program = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../bin/Debug/net10.0/FlappingBird.dll"));
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + program + "\"") { RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(program) };
			start.Environment["FLAPPINGBIRD_STORAGE"] = GameRun.NewStorage();
			List<string> lines = new List<string>();
			using (Process game = Process.Start(start))
			{
				game.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
				game.BeginOutputReadLine();
				Func<string, bool> printed = text => { lock (lines) return lines.Contains(text); };
				for (int i = 0; i < 300 && !printed("Set Scene 116"); i++) Thread.Sleep(100);
				Thread.Sleep(2000);
				string window = "$(xdotool search --name FlappingBird | head -1)";
				Action<string> shell = command =>
				{
					using (Process p = Process.Start("bash", "-c \"" + command + "\""))
					{
						p.WaitForExit();
					}
					Thread.Sleep(2500);
				};
				// The focus goes to the root window and back, then the keys quit through the menu.
				shell("xdotool windowfocus $(xdotool search --maxdepth 0 '')");
				shell("xdotool windowfocus " + window);
				foreach (string key in new[] { "Return", "Up", "Return", "F2" })
				{
					shell("xdotool windowfocus " + window + "; xdotool keydown " + key + "; sleep 0.2; xdotool keyup " + key);
				}
				Assert.True(game.WaitForExit(30000));
				Assert.Equal(0, game.ExitCode);
				Assert.True(printed("[ANDROID AD PLATFORM]: Layout Views"));
				Assert.True(printed("[ANDROID AD PLATFORM]: Interstitial Loaded"));
				Assert.True(printed("[ANDROID AD PLATFORM]: Banner Loaded"));
				Assert.True(printed("MEATGame.OnExiting Called (" + lines.Find(l => l.StartsWith("MEATGame.OnActivated Called (")).Substring(29)));
				List<string> banner = lines.FindAll(l => l.StartsWith("[ADS STAND-IN] Banner"));
				Assert.Equal(new[] { "paused", "resumed", "paused", "destroyed" }, banner.GetRange(banner.Count - 4, 4).ConvertAll(l => l.Substring(22)));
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
