/*
 * Starts the game when Android launches the activity: OnCreate builds an Android platform,
 * attaches an ad platform, creates the game from the executing assembly and a qualified name, lays
 * the ads out beside the game's view, then runs it. The ad platform is kept in a field so the
 * pause, resume and destroy callbacks can pass the activity lifecycle on to it.
 */
using System.Reflection;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Android.Widget;

using com.alremex.meat.platform.xna;
using com.alremex.meat.platform.android;

using Microsoft.Xna.Framework;

namespace GameTemplate
{
    /// <summary>
    /// Orientation and keyboard changes are declared as handled, so Android does not recreate the
    /// activity, and restart the game, when they occur.
    /// </summary>
    [
        Activity
        (
            MainLauncher = true,
            Theme = "@style/Theme.Splash",
            Icon = "@drawable/icon",
            AlwaysRetainTaskState = true,
            ScreenOrientation = ScreenOrientation.Portrait,
            LaunchMode = LaunchMode.SingleInstance,
            HardwareAccelerated = true,
            ConfigurationChanges = ConfigChanges.Orientation |
                                   ConfigChanges.KeyboardHidden |
                                   ConfigChanges.Keyboard
        )
    ]
    public class MonoGameActivity : AndroidGameActivity
    {
        AndroidAdMobPlatform ad_platform;

        public MonoGameActivity()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            XnaPlatform platform = new AndroidPlatform(this);

            ad_platform = new AndroidAdMobPlatform(this);
            platform.Ads = ad_platform;

            MEATGame game = new MEATGame(Assembly.GetExecutingAssembly(), "com.alremex.flappingbird.FlappingBirdMovie", platform, DisplayOrientation.Portrait);

            // The game's services hold the Android view it draws into, and the ads are laid out
            // against that view.
            ad_platform.LayoutViews((View) game.Services.GetService(typeof(View)));

            game.Run();
        }

        protected override void OnPause()
        {
            ad_platform.Pause();
            base.OnPause();
        }

        protected override void OnResume()
        {
            ad_platform.Resume();
            base.OnResume();
        }

        protected override void OnDestroy()
        {
            ad_platform.Destroy();

            base.OnDestroy();
        }
    }
}
