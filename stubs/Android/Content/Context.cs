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
	public enum ScreenOrientation { Portrait = 1 }

	public enum LaunchMode { SingleInstance = 3 }

	[Flags]
	public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128 }
}
