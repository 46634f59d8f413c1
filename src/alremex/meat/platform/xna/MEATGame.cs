/*
 * Runs a Movie inside the XNA game loop. Initialize gives the game to the platform, prepares
 * offscreen images, and creates the Movie by type name from the given assembly before starting it.
 * Update and Draw alternate through update_lock, so an Update without a Draw in between counts as
 * a dropped frame. Deactivation caches offscreen images, and activation flags them for recreation
 * on the next Update.
 */
using Microsoft.Xna.Framework;
using System;
using System.Reflection;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.Remoting;
using com.alremex.meat.platform.xna;

namespace com.alremex.meat.platform.xna
{
	public class MEATGame : Game
	{
		private Movie movie;
		private GraphicsDeviceManager graphics_device_manager;
		private string movie_name;
		private Assembly app_assembly;
		private XnaPlatform platform;
		/// <summary>
		/// Starts true, but Initialize clears it; OnActivated sets it again so that the next Update
		/// rebuilds the images.
		/// </summary>
		private bool reload = true;

		public MEATGame(Assembly assembly, string movie_name, XnaPlatform platform, DisplayOrientation orientation)
		{
			Content.RootDirectory = "Content";
			graphics_device_manager = new GraphicsDeviceManager( this );
			graphics_device_manager.SupportedOrientations = orientation;
			graphics_device_manager.IsFullScreen = true;
			graphics_device_manager.PreferMultiSampling = false;
			this.movie_name = movie_name;
			this.platform = platform;
			this.app_assembly = assembly;
		}

		public GraphicsDeviceManager GraphicsDeviceManager
		{
			get
			{
				return graphics_device_manager;
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			reload = false;

			this.platform.Game = this;

			XnaImage.InitOffscreenImages();

			if( movie == null )
			{
				// Creates the movie_name type from app_assembly's full name and unwraps the
				// handle; this happens only when no movie exists yet.
				ObjectHandle h = Activator.CreateInstance(app_assembly.GetName().ToString(), movie_name);
				movie = (Movie)h.Unwrap();
			}

			movie.start();
		}

		protected override void LoadContent()
		{
			MEAT.Platform.Debug("******** Load Content Called ***********");
		}


		/// <summary>
		/// Set after a movie update and cleared after each Draw; exiting stops deactivation from
		/// caching images once OnExiting has run.
		/// </summary>
		private bool update_lock = false;
		private bool exiting = false;
		
		protected override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			// The Back button stops the movie, but the update logic below still runs this frame.
			if (Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.One).Buttons.Back == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
			{
				movie.stop();
			}

			if( reload )
			{
				reload = false;
				MEAT.Platform.Debug( "Reloading Graphics" );
				this.platform.Game = this;
				if( this.platform != null )
					XnaImage.RecreateImages();
			}

			if( !update_lock )  
			{
				movie.update();
				update_lock = true;
			}
			else
			{
				movie.DroppedFrame();
			}
		}

		protected override void Draw(GameTime gameTime)
		{
			movie.redraw();
			base.Draw(gameTime);
			update_lock = false;
		}

		public Movie Movie
		{
			get
			{
				return movie;
			}
		}

		protected override void OnActivated(object sender, EventArgs args)
		{
			base.OnActivated( sender, args);
			MEAT.Platform.Debug( "MEATGame.OnActivated Called (" + GetHashCode() + ")" );
			if( movie != null )
			{
				reload = true;
				movie.showNotify();
			}
		}

		protected override void OnDeactivated(object sender, EventArgs args)
		{
			base.OnDeactivated(sender, args);
			MEAT.Platform.Debug( "MEATGame.OnDeactivated Called (" + GetHashCode() + ")" );;
			// Skipped after OnExiting has set exiting, so images flushed there are not cached
			// afterwards; caching errors are only logged.
			if( !exiting && movie != null )
			{
				movie.hideNotify();
				try
				{
					XnaImage.CacheOffscreenImages();
				}
				catch( Exception e )
				{
					MEAT.Platform.Debug( e.ToString() );
				}
			}
		}

		protected override void OnExiting(object sender, EventArgs args)
		{
 
			base.OnExiting(sender, args);
			MEAT.Platform.Debug( "MEATGame.OnExiting Called (" + GetHashCode() + ")" );

			XnaImage.FlushOffscreenImages();


			exiting = true;
		}

	}
}
