/*
 * Adapts the XNA platform to Android: QuitApp finishes the Activity given to the constructor, and
 * name reports ANDROID.
 */
using com.alremex.meat.platform.xna;
using Android.App;

namespace com.alremex.meat.platform.android
{
	public class AndroidPlatform : XnaPlatform
	{
		private Activity activity;

		public AndroidPlatform( Activity activity)
		{
			this.activity = activity;
		}

		public override void QuitApp ()
		{
			activity.Finish();
		}

		public string name
		{
			get
			{
				return "ANDROID";
			}
		}
	}
}
