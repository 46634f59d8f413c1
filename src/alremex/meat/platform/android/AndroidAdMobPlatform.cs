/*
 * Android AdMob backend for the ad platform: a banner in a layout over the game view, plus
 * full-screen interstitials. LayoutViews must run first; InitBanner then fills the banner layout
 * with an AdView and attaches it. The show and remove methods toggle visibility and banner_shown.
 * Size changes in the banner layout call OnBannerLayout, which caches the size and hides a banner
 * not meant to show. Interstitial load state comes from InterstitialAdListener callbacks, and
 * ShowInterstitial spaces shows at least 180 seconds apart unless told otherwise.
 */
using System;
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

    public class BannerLayout : LinearLayout
    {
        AndroidAdMobPlatform platform;

        public BannerLayout(AndroidAdMobPlatform platform, Context context) : base(context)
        {
            this.platform = platform;
        }

        /// <summary>
        /// Each size change re-reads the banner size and hides the banner unless a show call came
        /// first, so a newly attached banner stays hidden until it is shown.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Banner Layout Changed " + w + "," + h);
            this.platform.OnBannerLayout();
        }
    }

    public class AndroidAdMobPlatform : MEATAdPlatform
    {
        private Activity activity;
        private AdView banner;
        private InterstitialAd interstitial;

        private LinearLayout layout_banner;
        private FrameLayout layout_main;

        internal const int INTERSTITIAL_STATE_NOT_LOADED = 0;
        internal const int INTERSTITIAL_STATE_LOADING = 1;
        internal const int INTERSTITIAL_STATE_FAILED = 2;
        internal const int INTERSTITIAL_STATE_LOADED = 3;

        internal bool banner_shown = false;
        internal bool banner_loaded = false;
        /// <summary>
        /// Set to LOADING by LoadInterstitial, and to LOADED or FAILED by the listener.
        /// </summary>
        internal int interstitial_state = INTERSTITIAL_STATE_NOT_LOADED;

        float banner_width = -1;
        float banner_height = -1;

        /// <summary>
        /// Set by each ShowInterstitial and read when an interstitial closes.
        /// </summary>
        internal bool reload_interstitials = false;

        /// <summary>
        /// Starts at DateTime's default value, so the first show is never throttled.
        /// </summary>
        internal DateTime time_last_interstitial;
        static int min_interstitial_time_seconds = 180;
        TimeSpan timespan_interstitials = TimeSpan.FromSeconds(min_interstitial_time_seconds);

        public AndroidAdMobPlatform(Activity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// layout_banner is created here but only added to the main layout by InitBanner, so this
        /// must run before InitBanner; its right and bottom gravity place the banner's content.
        /// </summary>
        public void LayoutViews(View gamewindow)
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Layout Views");
            
            this.layout_main = new FrameLayout(this.activity);
            this.layout_banner = new BannerLayout(this,this.activity);

            this.layout_banner.Orientation = Android.Widget.Orientation.Horizontal;
            this.layout_banner.SetGravity(Android.Views.GravityFlags.Right | Android.Views.GravityFlags.Bottom);
            
            this.layout_main.AddView(gamewindow);

            this.activity.SetContentView(layout_main);
        }

        /// <summary>
        /// Replaces any previous interstitial with a new object and listener, so a show only acts
        /// on the latest request.
        /// </summary>
        public override void LoadInterstitial(string adUnitid)
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Load Interstitial");
            
            this.interstitial = new InterstitialAd(this.activity);
            this.interstitial.AdUnitId = adUnitid;
            this.interstitial.AdListener = new InterstitialAdListener(this,this.interstitial);

            this.interstitial_state = INTERSTITIAL_STATE_LOADING;
            AdRequest.Builder request = new AdRequest.Builder();
            AdRequest req = request.Build();
            this.interstitial.LoadAd(req);
        }

        /// <summary>
        /// Returns true only when an ad is actually shown, and only then updates the throttle time.
        /// Example: after a show at time T, a call at T+60s with always false returns false, and a
        /// call at T+200s shows the ad if it is loaded. An ad that is not yet loaded starts a new
        /// request unless one is already in flight. Throws if LoadInterstitial was never called.
        /// </summary>
        public override bool ShowInterstitial(bool always, bool block, bool reload)
        {
            if (this.interstitial == null) { throw new NullReferenceException("No interstitial loaded - call LoadInterstitial(string adUnitId) before showing it!"); }
            reload_interstitials = reload;
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Show Interstitial");

            if (!always)
            {
                if (DateTime.Now - time_last_interstitial < timespan_interstitials)
                {
                    return false;
                }
            }

            if (this.interstitial.IsLoaded)
            {
                time_last_interstitial = DateTime.Now;
                this.interstitial.Show();
                if (block)
                {
                    Movie.movie.paused = true;
                }
                return true;
            }
            else
            {
                MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Interstitial Not Loaded");
                if (this.interstitial_state != INTERSTITIAL_STATE_LOADING)
                {
                    LoadInterstitial(interstitial.AdUnitId);
                }
                return false;
            }
        }   

        /// <summary>
        /// Depends on LayoutViews having built both layouts; the ad request goes out before the
        /// view is attached.
        /// </summary>
        public override void InitBanner(string addUnitId)
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Init Banner");

            banner = new AdView(activity);
            banner.AdUnitId = addUnitId;
            banner.AdSize = AdSize.SmartBanner;
            banner.AdListener = new BannerAdListener(this);
            banner.SetBackgroundColor(Color.Black);

            RefreshBanner();
            
            layout_banner.AddView(banner);

            layout_main.AddView(layout_banner);

        }

        /// <summary>
        /// Caches the size through the getters, which return the cached value when it is above
        /// zero, so only the first non-zero measurement is kept. Before banner_loaded is set, both
        /// sizes become 0 and are measured again later.
        /// </summary>
        public void OnBannerLayout()
        {
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Setting Banner Height");
            banner_height = this.BannerHeight;
            banner_width = this.BannerWidth;

            if (!banner_shown)
            {
                RemoveBanner();
            }
        }

        public override void RefreshBanner()
        {
            AdRequest.Builder request = new AdRequest.Builder();
            banner.LoadAd(request.Build());

        }

        /// <summary>
        /// Makes the banner that InitBanner attached visible again; no top gravity is set, so
        /// placement is not changed here.
        /// </summary>
        public override void ShowBannerTop()
        {
            // A repeated show returns before the null check, so it cannot throw once a banner is
            // visible.
            if (banner_shown) { return; }
            if (banner == null) { throw new NullReferenceException("No banner loaded - call InitBanner(string adUnitId) before showing it!"); }
            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Show Banner Top");
            banner_shown = true;
            banner.Enabled = true;
            banner.Visibility = ViewStates.Visible;
        }

        public override void ShowBannerBottom()
        {
            if (banner_shown) { return; }
            if (banner == null) { throw new NullReferenceException("No banner loaded - call InitBanner(string adUnitId) before showing it!"); }
            // Unlike ShowBannerTop, this requests a fresh ad before showing the banner.
            RefreshBanner();

            MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Show Banner Bottom");
            banner_shown = true;
            banner.Enabled = true;
            banner.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Forwards pause to the banner; does nothing before InitBanner.
        /// </summary>
        public void Pause()
        {
            if (banner != null)
            {
                banner.Pause();
            }
        }

        public void Resume()
        {
            if (banner != null)
            {
                banner.Resume();
            }
        }

        public void Destroy()
        {
            if (banner != null)
            {
                banner.Destroy();
            }
        }

        /// <summary>
        /// Clears the shown flag even when there is no banner, so a later show is not skipped.
        /// </summary>
        public override void RemoveBanner()
        {
            banner_shown = false;
            if (banner == null) { return; }
            banner.Enabled = false;
            banner.Visibility = ViewStates.Gone;
        }

        public override float BannerHeight
        {
            get
            {
                // Returns zero until an ad has loaded; after that, the banner's measured height is
                // cached, while the log line shows the layout's height.
                if (!banner_loaded) {return 0;}
                if (this.banner_height > 0)
                {
                    return this.banner_height;
                }

                if (this.banner != null)
                {
                    MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Getting Banner Height " + layout_banner.Height);
                    this.banner_height = this.banner.MeasuredHeight;
                    return this.banner_height;
                }
                return 0;
            }        
        }

        public override float BannerWidth { 
            get
            {
                if (!banner_loaded) {return 0;}
                if (this.banner_width > 0)
                {
                    return this.banner_width;
                }

                if (this.banner != null)
                {
                    MEAT.Platform.Debug("[ANDROID AD PLATFORM]: Getting Banner Width " + layout_banner.Width);
                    this.banner_width = this.banner.MeasuredWidth;
                    return this.banner_width;
                }
                return 0;
            }
        }



        public override bool BannerLoaded { 
            get
            {
                return banner_loaded;
            }
        }

        public override bool BannerIsShown { 
            get
            {
                return banner_shown;
            }
        }

        /// <summary>
        /// Follows the listener's state rather than asking the ad object.
        /// </summary>
        public override bool InterstitialLoaded
        {
            get {return this.interstitial_state == INTERSTITIAL_STATE_LOADED;}
        }
    }
}
