// Stand-in for Android's Android.App.Activity and ActivityAttribute: the calls this app makes, and
// the lifecycle calls the launcher (AndroidHost) and the game's focus (AndroidGameActivity) deliver.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Context
	{
		public const int DISPLAY_WIDTH = constants.Constants.MEAT_Display_Width;
		public const int DISPLAY_HEIGHT = constants.Constants.MEAT_Display_Height;

		/// <summary>
		/// The view tree the activity shows, laid out over the whole display.
		/// </summary>
		public View ContentView { get; private set; }

		public bool IsFinishing { get; private set; }

		public virtual void SetContentView(View view)
		{
			ContentView = view;
			view.Attach(this);
			view.Layout(DISPLAY_WIDTH, DISPLAY_HEIGHT);
		}

		public virtual void Finish()
		{
			IsFinishing = true;
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnPause() { }
		protected virtual void OnResume() { }
		protected virtual void OnDestroy() { }

		// Android's side of the lifecycle, called by the launcher and the game's focus.
		internal void PerformCreate(Bundle bundle) { OnCreate(bundle); }
		internal void PerformPause() { OnPause(); }
		internal void PerformResume() { OnResume(); }
		internal void PerformDestroy() { OnDestroy(); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool AlwaysRetainTaskState { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public bool HardwareAccelerated { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}
}
