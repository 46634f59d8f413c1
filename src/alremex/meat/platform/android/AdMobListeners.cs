/*
 * AdMob listener callbacks that turn load results into AndroidAdMobPlatform's internal flags: the
 * banner listener sets banner_loaded, and the interstitial listener sets interstitial_state to
 * loaded or failed. Closing an interstitial unpauses the movie. If the last ShowInterstitial asked
 * for a reload, closing also starts loading a new interstitial on the same ad unit.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

namespace com.alremex.meat.platform.android
{
    using Android;
    using Android.Gms.Ads;

    public class BannerAdListener : AdListener
    {
        AndroidAdMobPlatform platform;

        public BannerAdListener(AndroidAdMobPlatform platform)
        {
            this.platform = platform;
        }

        public override void OnAdLoaded()
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Banner Loaded");
            this.platform.banner_loaded = true;
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            // No log here, but clearing the flag makes the platform report a banner size of zero.
            this.platform.banner_loaded = false;
        }

        public override void OnAdOpened()
        {
        }

        public override void OnAdClosed()
        {
        }

        public override void OnAdLeftApplication()
        {
        }
    }

    public class InterstitialAdListener : AdListener
    {
        AndroidAdMobPlatform platform;
        /// <summary>
        /// Kept so that a reload reuses its ad unit id.
        /// </summary>
        InterstitialAd interstitial;

        public InterstitialAdListener(AndroidAdMobPlatform platform, InterstitialAd interstitial)
        {
            this.platform = platform;
            this.interstitial = interstitial;
        }

        public override void OnAdLoaded()
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Interstitial Loaded");
            this.platform.interstitial_state = AndroidAdMobPlatform.INTERSTITIAL_STATE_LOADED;
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Interstitial Failed To Load: " + errorCode);
            this.platform.interstitial_state = AndroidAdMobPlatform.INTERSTITIAL_STATE_FAILED;
        }

        public override void OnAdOpened()
        {
        }

        public override void OnAdClosed()
        {
            // Undoes the pause that ShowInterstitial sets for blocking shows; it also runs after
            // non-blocking ones.
            Movie.movie.paused = false;

            if (this.platform.reload_interstitials)
            {
                this.platform.LoadInterstitial(interstitial.AdUnitId);
            }
        }

        public override void OnAdLeftApplication()
        {
        }
    }


}
