/*
 * Implements the engine's drawing surface on XNA's SpriteBatch, targeting either the backbuffer or
 * a given render target. Draw calls must sit between BeginRendering and EndRendering, which bind
 * the target and open and close the batch. Shapes and lines stretch a shared 1x1 white texture.
 * Images use the tint, opacity, rotation, scale and flip state kept in fields. Clipping uses a
 * scissor test fixed when the batch opens, so SetClip restarts the batch when the clip changes
 * mid-pass. The Rectangle and Vector2 fields are reused as scratch across calls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace com.alremex.meat.platform.xna
{
	public class XnaGraphics : Graphics
	{
		/// <summary>
		/// Every clear, target switch and batch goes through this device; the Peer property exposes
		/// it.
		/// </summary>
		private GraphicsDevice peer;
		
		private SpriteBatch spriteBatch;
		
		/// <summary>
		/// Null means the backbuffer; only the second constructor sets a real target.
		/// </summary>
		private RenderTarget2D render_target;
		
		/// <summary>
		/// Static and shared by all instances, but only the backbuffer constructor creates it, so a
		/// render-target instance draws shapes with whatever texture the last backbuffer instance
		/// made.
		/// </summary>
		public static Texture2D pixelbrush;
		
		private Rectangle rect_src;
		private Rectangle rect_dest;
		/// <summary>
		/// Unlike the two scratch rectangles above, this one persists and holds the current clip
		/// that BeginRendering hands to the scissor test.
		/// </summary>
		private Rectangle rect_clip;
		
		private Vector2 loc_dest;
		private Vector2 loc_origin;
		private Vector2 scale;
		
		/// <summary>
		/// Points at one of the two states below; it is read only when BeginRendering opens the
		/// batch.
		/// </summary>
		private RasterizerState rasterizer_state;
		private RasterizerState rasterizer_state_clipped;
		private RasterizerState rasterizer_state_noclip;
		
		/// <summary>
		/// True between BeginRendering and EndRendering; SetClip uses it to decide whether the
		/// batch must be restarted.
		/// </summary>
		private bool rendering = false;
		private bool clipped = false;
		
		private SpriteEffects spriteeffect;
		private float rotation = 0; // in degrees
		
		private float opacity = 1;
		
		/// <summary>
		/// Pi over 180, so a rotation of 90 degrees becomes about 1.5708 radians at draw time.
		/// </summary>
		const float DEGREES_TO_RADIANS = 0.017453292F;
		
		private Color color = Color.White;
		
		/// <summary>
		/// The engine colour; tint_color below is its XNA copy used by every image draw, and only
		/// the Tint setter keeps the two in step.
		/// </summary>
		private MEATColor tint;
		private Color tint_color;
		
		private GraphicTransformations transformation;
		
		private bool texture_filtering = true;
		
		public XnaGraphics(GraphicsDevice g)
		{
			peer = g;
			render_target = null;
			init();
			InitPixelBrush();
		}
		
		public XnaGraphics(GraphicsDevice g, RenderTarget2D r)
		{
			peer = g;
			render_target = r;
			init();
		}
		
		public void InitPixelBrush()
		{
			pixelbrush = new Texture2D(peer, 1, 1);
			pixelbrush.SetData(new Color[]{Color.White});
		}
		
		public void init()
		{
			rect_src = new Rectangle();
			rect_dest = new Rectangle();
			// Starting with the full display means SetClip would treat this clip as no clipping at
			// all.
			rect_clip = new Rectangle(0, 0, MEAT.Platform.DisplayWidth, MEAT.Platform.DisplayHeight);
			loc_dest = new Vector2();
			loc_origin = new Vector2();
			scale = new Vector2(1.0f, 1.0f);
			
			rasterizer_state_noclip = new RasterizerState();
			rasterizer_state_noclip.ScissorTestEnable = false;
			rasterizer_state_noclip.MultiSampleAntiAlias = false;
			rasterizer_state_noclip.CullMode = CullMode.None;
			
			rasterizer_state_clipped = new RasterizerState();
			rasterizer_state_clipped.ScissorTestEnable = true;
			rasterizer_state_clipped.MultiSampleAntiAlias = false;
			rasterizer_state_clipped.CullMode = CullMode.None;
			
			rasterizer_state = rasterizer_state_noclip;
			
			spriteBatch = new SpriteBatch(peer);
			
			tint_color = new Microsoft.Xna.Framework.Color();
			tint_color.A = 255;
			// Assigning through the property, not the field, fills tint_color's channels.
			Tint = MEATColor.White;
		}
		
		///<summary>
		/// Clears the rendertarget of all colour
		/// if there is no render_target, it clears the backbuffer
		///</summary>
		public override void Clear()
		{
			// Clear binds the target, fills it with the colour from SetColor (white by default),
			// then goes back to the backbuffer.
			peer.SetRenderTarget(render_target);
			peer.Clear(this.color);
			peer.SetRenderTarget(null);
		}
		
		///<summary>
		/// Begins rendering onto the current render_target
		/// if there is no render_target, it starts rendering to the backbuffer
		///</summary>
		public override void BeginRendering()
		{
			peer.SetRenderTarget(render_target);
			// Some OpenGL drivers (Mesa's llvmpipe) drop a frame's sprites unless the depth and
			// stencil buffers are cleared after the swap; the colour is kept.
			if (render_target == null)
			{
				// Depth is reset to 1 and stencil to 0; the colour argument is ignored because the
				// Target flag is not included.
				peer.Clear(ClearOptions.DepthBuffer | ClearOptions.Stencil, Color.Transparent, 1, 0);
			}
			if(texture_filtering)
			{
				// A null sampler leaves SpriteBatch's default linear filtering; the other branch
				// uses point sampling for hard-edged pixels.
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend,
						null, null, rasterizer_state);
			}
			else
			{
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend,
						SamplerState.PointClamp, null, rasterizer_state);
			}
			// The rectangle is always set, but it only limits drawing while the clipped state,
			// with its scissor test, is active.
			peer.ScissorRectangle = rect_clip;
			rendering = true;
		}
		
		///<summary>
		/// Ends current rendering pass
		/// if there is no render_target, it stops rendering to the backbuffer
		///</summary>
		public override void EndRendering()
		{
			spriteBatch.End();
			// The backbuffer is rebound even when this instance drew to a render target.
			peer.SetRenderTarget(null);
			rendering = false;
		}
		
		public override void SetClip(int x, int y, int width, int height) {
			this.rect_clip.X = x;
			this.rect_clip.Y = y;
			this.rect_clip.Width = width;
			this.rect_clip.Height = height;
			
			// A clip covering the whole display counts as no clip; e.g. on an 800x480 display both
			// (0,0,800,480) and (-10,0,820,480) turn scissoring off.
			if (x <= 0 && y <= 0 && width + x >= MEAT.Platform.DisplayWidth && height + y >= MEAT.Platform.DisplayHeight) {
				// The batch is restarted only if scissoring was on, since the rasterizer state
				// cannot change inside an open batch.
				if (this.clipped && this.rendering)
				{
					this.EndRendering();
					this.rasterizer_state = this.rasterizer_state_noclip;
					this.clipped = false;
					this.BeginRendering();
				}
				else
				{
					this.rasterizer_state = this.rasterizer_state_noclip;
					this.clipped = false;
				}
			} else if (this.rendering) {
				// Ending flushes sprites already queued under the old clip; the new Begin picks up
				// the clipped state and the new rect_clip.
				this.EndRendering();
				this.clipped = true;
				this.rasterizer_state = this.rasterizer_state_clipped;
				this.BeginRendering();
			} else {
				this.clipped = true;
				this.rasterizer_state = this.rasterizer_state_clipped;
			}
		}

		public override void ClipRect(int x, int y, int width, int height) {
			this.rect_dest.X = x;
			this.rect_dest.Y = y;
			this.rect_dest.Width = width;
			this.rect_dest.Height = height;
			// Narrows the current clip. E.g. a clip of (0,0,800,480) and a rect of
			// (700,400,200,200) give (700,400,100,80); rects that do not overlap give an empty
			// clip, so nothing is drawn.
			this.rect_clip = Rectangle.Intersect(this.rect_clip, this.rect_dest);
			this.SetClip(this.rect_clip.X, this.rect_clip.Y, this.rect_clip.Width, this.rect_clip.Height);
		}

		public override int ClipX {
			get{ return this.rect_clip.X; }
		}

		public override int ClipY {
			get{ return this.rect_clip.Y; }
		}

		public override int ClipWidth {
			get{ return this.rect_clip.Width; }
		}

		public override int ClipHeight {
			get{ return this.rect_clip.Height; }
		}

		public override void SetColor(MEATColor c) {
			// FromNonPremultiplied multiplies red, green and blue by alpha, which is the form
			// AlphaBlend expects; this colour serves shapes, lines and Clear, not images.
			this.color = Color.FromNonPremultiplied(c.RedValue, c.GreenValue, c.BlueValue, c.AlphaValue);
		}

		public override void DrawCircle(int x, int y, int radius) {
			XnaDrawPrimitives.DrawCircle(this.spriteBatch, x, y, radius, radius*4, this.color, 1.0f);
		}

		public override void DrawRect(int x, int y, int width, int height) {
			// A zero size becomes 1 so the outline still shows a pixel; negative sizes pass
			// through unchanged.
			if(width == 0)
				width = 1;
			if(height == 0)
				height = 1;
			this.rect_dest.X = x;
			this.rect_dest.Y = y;
			this.rect_dest.Width = width;
			this.rect_dest.Height = height;
			this.DrawRect(this.rect_dest, 1, this.color);
		}

		public override void FillRect(int x, int y, int width, int height) {
			if(width == 0)
				width = 1;
			if(height == 0)
				height = 1;
			this.rect_dest.X = x;
			this.rect_dest.Y = y;
			this.rect_dest.Width = width;
			this.rect_dest.Height = height;
			this.FillRect(this.rect_dest, this.color);
		}

		public override void DrawLine(int x1, int y1, int x2, int y2) {
			this.DrawLine(x1, y1, x2, y2, 1);
		}
		
		public override void DrawImage(Image img, float x, float y, int anchor) {
			loc_origin.X = 0;
			loc_origin.Y = 0;
				
			// LEFT or TOP keeps the origin at 0, RIGHT or BOTTOM uses the full size, and neither
			// centres it; e.g. a 64x32 image anchored BOTTOM alone gets origin (32,32).
			if ((anchor & MEATConstants.LEFT) != 0) {} else if ((anchor & MEATConstants.RIGHT) != 0) {
				loc_origin.X += img.Width;
			} else {
				loc_origin.X += img.Width / 2;
			}
			
			if ((anchor & MEATConstants.TOP) != 0) {} else if ((anchor & MEATConstants.BOTTOM) != 0) {
				loc_origin.Y += img.Height;
			} else {
				loc_origin.Y += img.Height / 2;
			}
			
			loc_dest.X = x;
			loc_dest.Y = y;
			// Multiplying by opacity scales all four channels, which fades correctly under
			// premultiplied alpha blending; rotation and scale pivot about loc_origin.
			this.spriteBatch.Draw(
				(Texture2D)img.Peer,
				loc_dest,
				null,
				this.tint_color * opacity,
				this.rotation * DEGREES_TO_RADIANS,
				loc_origin,
				scale,
				this.spriteeffect,
				0);
		}

		public override void DrawRegion(Image img, int x_src, int y_src, int width, int height, int transform, float x_dest, float y_dest, int anchor) {
			loc_origin.X = 0;
			loc_origin.Y = 0;
				
			if ((anchor & MEATConstants.LEFT) != 0) {} else if ((anchor & MEATConstants.RIGHT) != 0) {
				loc_origin.X += width;
			} else {
				loc_origin.X += width / 2;
			}
			
			if ((anchor & MEATConstants.TOP) != 0) {} else if ((anchor & MEATConstants.BOTTOM) != 0) {
				loc_origin.Y += height;
			} else {
				loc_origin.Y += height / 2;
			}
			
			// The destination is cut to whole pixels, unlike DrawImage above, which keeps
			// fractional positions.
			loc_dest.X = (int)x_dest;
			loc_dest.Y = (int)y_dest;
			
			rect_src.X = x_src;
			rect_src.Y = y_src;
			rect_src.Width = width;
			rect_src.Height = height;
			
			if(this.scale.X == 0.8731772f)
			{
				MEAT.Platform.Debug("");
			}
			
			// The origin is measured from the region's own top-left, not the whole texture's.
			this.spriteBatch.Draw(
				(Texture2D)img.Peer,
				loc_dest,
				rect_src,
				this.tint_color * opacity,
				this.rotation * DEGREES_TO_RADIANS,
				loc_origin,
				scale,
				this.spriteeffect,
				0);
		}
		
		public override void DrawImage(Image img, int rect_src_x, int rect_src_y, int rect_src_width, int rect_src_height, int rect_dest_x, int rect_dest_y, int rect_dest_width, int rect_dest_height) {
			this.rect_dest.X = rect_dest_x;
			this.rect_dest.Y = rect_dest_y;
			this.rect_dest.Width = rect_dest_width;
			this.rect_dest.Height = rect_dest_height;
			this.rect_src.X = rect_src_x;
			this.rect_src.Y = rect_src_y;
			this.rect_src.Width = rect_src_width;
			this.rect_src.Height = rect_src_height;
			// The rectangle is placed by its top-left corner, and this overload applies no scale.
			this.spriteBatch.Draw((Texture2D)img.Peer, rect_dest, rect_src, this.tint_color * opacity, this.rotation * DEGREES_TO_RADIANS, Vector2.Zero, this.spriteeffect, 0);
		}
		
		/// <summary>
		/// Draws four bars of stroke_width along the edges; the corners overlap, e.g. (10,10,5,5)
		/// puts the right bar at x 14.
		/// </summary>
		private void DrawRect(Rectangle rect_dest, int stroke_width, Color color)
		{
			//TOP
			spriteBatch.Draw(pixelbrush, new Rectangle(rect_dest.X, rect_dest.Y,
					rect_dest.Width, stroke_width), color);
			//LEFT
			spriteBatch.Draw(pixelbrush, new Rectangle(rect_dest.X, rect_dest.Y,
					stroke_width, rect_dest.Height), color);
			//RIGHT
			spriteBatch.Draw(pixelbrush,
					new Rectangle(rect_dest.X + rect_dest.Width - stroke_width, rect_dest.Y,
					stroke_width, rect_dest.Height), color);
			//BOTTOM
			spriteBatch.Draw(pixelbrush,
					new Rectangle(rect_dest.X, rect_dest.Y + rect_dest.Height - stroke_width,
					rect_dest.Width, stroke_width), color);
		}

		private void FillRect(Rectangle rect_dest, Color color)
		{
			// Stretches the 1x1 texture over the whole rectangle.
			spriteBatch.Draw(pixelbrush, rect_dest, color);
		}
		
		public void DrawLine(float x1, float y1, float x2, float y2, float thickness)
		{
			this.DrawLine(new Vector2(x1, y1), new Vector2(x2, y2), thickness);
		}
		
		public void DrawLine(Vector2 point1, Vector2 point2)
		{
			this.DrawLine(point1, point2, 1);
		}

		public void DrawLine(Vector2 point1, Vector2 point2, float thickness)
		{		
			float distance = Vector2.Distance(point1, point2);
			// Atan2 returns radians, which go straight to SpriteBatch without the degree
			// conversion used for images.
			float angle = (float)Math.Atan2((point2.Y - point1.Y), (point2.X - point1.X));
			DrawLine(point1, distance, angle, thickness);
		}
		
		public void DrawLine(Vector2 point, float length, float angle)
		{
			this.DrawLine(point, length, angle, 1);
		}
		
		public void DrawLine(Vector2 point, float length, float angle, float thickness)
		{
			// The texture is scaled to length by thickness and rotated about its top-left, so
			// thickness grows to one side of the line rather than centred on it.
			spriteBatch.Draw(pixelbrush, point, null, color, angle, Vector2.Zero, new Vector2(length, thickness), SpriteEffects.None, 0);
		}

		public override Object Peer {
			get{ return this.peer; }
		}

		public override float Opacity {
			get{ return this.opacity; }
			set{ this.opacity = value; }
		}

		public override float Rotation {
			get{ return this.rotation; }
			set{ this.rotation = value; }
		}

		public override float ScaleX {
			get{ return this.scale.X; }
			set{ this.scale.X = value; }
		}
		
		public override float ScaleY {
			get{ return this.scale.Y; }
			set{ this.scale.Y = value; }
		}

		public override MEATColor Tint {
			get{ return this.tint; }
			set{
				// Null falls back to white so tint_color always has a valid source.
				if(value == null)
					value = MEATColor.White;
				this.tint = value;
				this.tint_color.R = value.RedValue;
				this.tint_color.G = value.GreenValue;
				this.tint_color.B = value.BlueValue;
				this.tint_color.A = value.AlphaValue;
			}
		}

		public override GraphicTransformations Transformation {
			get{ return this.transformation; }
			set{
				this.transformation = value;
				// The effect is rebuilt from None so a cleared flag is dropped; only the two flip
				// flags map to sprite effects.
				spriteeffect = SpriteEffects.None;
				if((transformation & GraphicTransformations.FlipHorizontal) > 0)
					spriteeffect |= SpriteEffects.FlipHorizontally;
				if((transformation & GraphicTransformations.FlipVertical) > 0)
					spriteeffect |= SpriteEffects.FlipVertically;
			}
		}

		/// <summary>
		/// A change applies from the next BeginRendering, since the sampler is chosen when the
		/// batch opens.
		/// </summary>
		public override bool TextureFiltering {
			get{ return this.texture_filtering; }
			set{ this.texture_filtering = value; }
		}
	}
}
