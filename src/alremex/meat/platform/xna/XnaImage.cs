using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace com.alremex.meat.platform.xna
{
	/// <summary>
	/// An image on MonoGame: a texture loaded from a file, or an off-screen render target made by
	/// size, which has its own Graphics to draw into. The statics keep the off-screen images'
	/// pixels across the loss of the graphics device when the game is deactivated.
	/// </summary>
	public class XnaImage : Image
	{
		private static List<XnaImage> offscreen_images = new List<XnaImage>();

		private Texture2D texture;
		private XnaGraphics graphics;
		private Color[] cache;

		public XnaImage(Texture2D texture)
		{
			this.texture = texture;
		}

		public XnaImage(int width, int height)
		{
			CreateRenderTarget(width, height);
			lock (offscreen_images)
			{
				offscreen_images.Add(this);
			}
		}

		private void CreateRenderTarget(int width, int height)
		{
			GraphicsDevice device = ((XnaPlatform)MEAT.Platform).Device;
			RenderTarget2D target = new RenderTarget2D(device, Math.Max(width, 1), Math.Max(height, 1), false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
			texture = target;
			graphics = new XnaGraphics(device, target);
		}

		public int Width
		{
			get { return texture.Width; }
		}

		public int Height
		{
			get { return texture.Height; }
		}

		/// <summary>
		/// Only an off-screen image can be drawn into; a loaded one has no Graphics.
		/// </summary>
		public Graphics Graphics
		{
			get { return graphics; }
		}

		public object Peer
		{
			get { return texture; }
		}

		public void Dispose()
		{
			lock (offscreen_images)
			{
				offscreen_images.Remove(this);
			}
			texture.Dispose();
		}

		/// <summary>
		/// Starts a new set of off-screen images for a game.
		/// </summary>
		public static void InitOffscreenImages()
		{
			lock (offscreen_images)
			{
				offscreen_images.Clear();
			}
		}

		/// <summary>
		/// Copies each off-screen image's pixels, so they can be restored if the device loses them.
		/// </summary>
		public static void CacheOffscreenImages()
		{
			lock (offscreen_images)
			{
				foreach (XnaImage image in offscreen_images)
				{
					image.cache = new Color[image.Width * image.Height];
					image.texture.GetData(image.cache);
				}
			}
		}

		/// <summary>
		/// Rebuilds the off-screen images whose contents were lost, from their cached pixels.
		/// </summary>
		public static void RecreateImages()
		{
			lock (offscreen_images)
			{
				foreach (XnaImage image in offscreen_images)
				{
					RenderTarget2D target = (RenderTarget2D)image.texture;
					if (image.cache != null && (target.IsDisposed || target.IsContentLost))
					{
						int width = image.Width;
						int height = image.Height;
						image.CreateRenderTarget(width, height);
						image.texture.SetData(image.cache);
					}
					image.cache = null;
				}
			}
		}

		/// <summary>
		/// Releases every off-screen image, when the game ends.
		/// </summary>
		public static void FlushOffscreenImages()
		{
			lock (offscreen_images)
			{
				foreach (XnaImage image in offscreen_images)
				{
					image.texture.Dispose();
				}
				offscreen_images.Clear();
			}
		}
	}
}
