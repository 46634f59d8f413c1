// Stand-in for Android's Android.Content.Context and the Android.Content.PM enums the activity
// attribute names.
using System;

namespace Android.Content
{
	public class Context
	{
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified, Landscape, Portrait }

	public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }

	[Flags]
	public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128 }
}
