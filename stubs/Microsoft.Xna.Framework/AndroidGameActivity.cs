// Stand-in for MonoGame's Microsoft.Xna.Framework.AndroidGameActivity (MonoGame's Android
// assembly needs the Android workload): finishing the activity ends the game it runs, as on
// Android, where the game goes with its activity.
using System.Reflection;
using Android.App;

namespace Microsoft.Xna.Framework
{
	public class AndroidGameActivity : Activity
	{
		public override void Finish()
		{
			base.Finish();
			// MonoGame keeps the running game in its internal Game.Instance.
			Game game = (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			if (game != null)
			{
				game.Exit();
			}
		}
	}
}
