namespace com.alremex.meat
{
	/// <summary>
	/// Default ad platform: shows nothing and reports no banner and no interstitial, so games run
	/// unchanged where no ad service is set up. A platform's ad service overrides the calls.
	/// </summary>
	public class MEATAdPlatform
	{
		public virtual void InitBanner(string ad_unit_id) { }
		public virtual void RefreshBanner() { }
		public virtual void ShowBannerTop() { }
		public virtual void ShowBannerBottom() { }
		public virtual void RemoveBanner() { }
		public virtual float BannerHeight { get { return 0; } }
		public virtual float BannerWidth { get { return 0; } }
		public virtual bool BannerLoaded { get { return false; } }
		public virtual bool BannerIsShown { get { return false; } }
		public virtual void LoadInterstitial(string ad_unit_id) { }
		/// <summary>
		/// Returns true only if an ad was shown.
		/// </summary>
		public virtual bool ShowInterstitial(bool always, bool block, bool reload) { return false; }
		public virtual bool InterstitialLoaded { get { return false; } }
	}
}
