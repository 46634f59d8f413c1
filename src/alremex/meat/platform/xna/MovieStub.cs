/*
 * A minimal Movie whose setup adds one sprite with an actor showing ninja.png; its loop, cleanup,
 * pause and resume hooks do nothing.
 */
namespace com.alremex.meat.platform.xna
{
	public class MovieStub : Movie
	{
		public MovieStub()
		{
		}

		public override void setup()
		{
			Sprite testSprite;

			Actor testActor = new Actor( Movie.CreateImage( "ninja.png" ) );
			testSprite = new Sprite( testActor );
			addSprite( testSprite );
		}

		public override void loop()
		{
		}

		public override void cleanup()
		{
		}
		
		public override void resume() 
		{ 
		}
		
		public override void pause() 
		{ 
		}
	}
}
