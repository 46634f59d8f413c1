// Stand-in for MonoGame's Microsoft.Xna.Framework.AndroidGameActivity (MonoGame's Android
// assembly needs the Android workload): finishing the activity ends the game it runs, as on
// Android, where the game goes with its activity; and once the game's view is set, the game
// window losing and regaining the focus pauses and resumes the activity, as the app leaving the
// screen and coming back does on Android.
using System.Reflection;
using Android.App;
using Android.Views;

namespace Microsoft.Xna.Framework
{
	public class AndroidGameActivity : Activity
	{
		// MonoGame keeps the running game in its internal Game.Instance.
		static Game RunningGame()
		{
			return (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		public override void SetContentView(View view)
		{
			base.SetContentView(view);
			Game game = RunningGame();
			game.Deactivated += (sender, e) => PerformPause();
			game.Activated += (sender, e) => PerformResume();
		}

		public override void Finish()
		{
			base.Finish();
			Game game = RunningGame();
			if (game != null)
			{
				game.Exit();
			}
		}
	}
}
