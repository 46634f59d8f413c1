// Stand-in for the Google Mobile Ads SDK (Android.Gms.Ads): no ad server is reached. A request
// through an AdView or an InterstitialAd is answered at once as loaded to its AdListener; a shown
// interstitial reports OnAdOpened, and OnAdClosed when it is dismissed, as a user closing it
// after DisplaySeconds, never inside Show. Nothing is drawn.
using System;
using System.Threading;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
	public class AdListener
	{
		public virtual void OnAdLoaded() { }
		public virtual void OnAdFailedToLoad(int errorCode) { }
		public virtual void OnAdOpened() { }
		public virtual void OnAdClosed() { }
		public virtual void OnAdLeftApplication() { }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		/// <summary>
		/// Full width; 50 dp high on screens up to 720 dp high, 90 dp above.
		/// </summary>
		public static readonly AdSize SmartBanner = new AdSize();

		/// <summary>
		/// Pixels per dp of the 640x960 display (xhdpi).
		/// </summary>
		internal const int DENSITY = 2;

		internal int HeightFor(int screen_height)
		{
			return (screen_height / DENSITY <= 720 ? 50 : 90) * DENSITY;
		}
	}

	public class AdView : View
	{
		public AdView(Context context) : base(context)
		{
		}

		public string AdUnitId { get; set; }
		public AdSize AdSize { get; set; }
		public AdListener AdListener { get; set; }
		public int Requests { get; private set; }
		public bool Paused { get; private set; }
		public bool Destroyed { get; private set; }

		public void LoadAd(AdRequest request)
		{
			Requests++;
			if (AdListener != null)
			{
				AdListener.OnAdLoaded();
			}
		}

		internal override void Measure(int width, int height)
		{
			MeasuredWidth = width;
			MeasuredHeight = AdSize.HeightFor(Android.App.Activity.DISPLAY_HEIGHT);
		}

		public void Pause()
		{
			Paused = true;
			Console.WriteLine("[ADS STAND-IN] Banner paused");
		}

		public void Resume()
		{
			Paused = false;
			Console.WriteLine("[ADS STAND-IN] Banner resumed");
		}

		public void Destroy()
		{
			Destroyed = true;
			Console.WriteLine("[ADS STAND-IN] Banner destroyed");
		}
	}

	public class InterstitialAd
	{
		public static int DisplaySeconds = 3;

		private Timer close_timer;

		public InterstitialAd(Context context)
		{
		}

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }
		public bool IsLoaded { get; private set; }
		public bool IsShowing { get; private set; }

		public void LoadAd(AdRequest request)
		{
			IsLoaded = true;
			if (AdListener != null)
			{
				AdListener.OnAdLoaded();
			}
		}

		public void Show()
		{
			if (!IsLoaded || IsShowing)
			{
				return;
			}
			IsLoaded = false;
			IsShowing = true;
			Console.WriteLine("[ADS STAND-IN] Interstitial shown");
			if (AdListener != null)
			{
				AdListener.OnAdOpened();
			}
			close_timer = new Timer(state => Dismiss(), null, DisplaySeconds * 1000, Timeout.Infinite);
		}

		/// <summary>
		/// The user closes the ad.
		/// </summary>
		public void Dismiss()
		{
			if (!IsShowing)
			{
				return;
			}
			IsShowing = false;
			close_timer.Dispose();
			Console.WriteLine("[ADS STAND-IN] Interstitial closed");
			if (AdListener != null)
			{
				AdListener.OnAdClosed();
			}
		}
	}
}
