// Stand-in for Android starting the app: runs the activity marked MainLauncher and delivers its
// lifecycle calls in Android's order. OnCreate runs the game, and on a desktop returns only when
// the game has ended; while it runs, the activity is resumed and paused as the game's window gains
// and loses the focus (AndroidGameActivity); once it has ended, the activity is paused and destroyed.
using System;
using System.Linq;
using System.Reflection;
using Android.App;

namespace AndroidHost
{
	public static class Launcher
	{
		public static Activity Start()
		{
			Type type = Assembly.GetExecutingAssembly().GetTypes().First(t =>
				t.GetCustomAttribute<ActivityAttribute>() != null && t.GetCustomAttribute<ActivityAttribute>().MainLauncher);
			Activity activity = (Activity)Activator.CreateInstance(type);
			activity.PerformCreate(null);
			activity.PerformPause();
			activity.PerformDestroy();
			return activity;
		}

		public static void Main()
		{
			Start();
		}
	}
}
