/*
 * Scrolls artwork sideways for a game screen in three ways. OffscreenScroller draws one image
 * wrapped around by a horizontal offset. ParallaxLayer tiles copies of one image across the game
 * width. Cloud does the same with randomly chosen cloud images at random heights and gaps. Each
 * scene gives its sprites a MoveBy horizontal motion and remembers the newest sprite. Its update
 * adds a new sprite once that sprite's right edge plus the gap is inside the game width.
 * Scrolling, SpeedUp and SlowDown change the velocity of every sprite in the scene's Root list.
 */
using com.alremex.meat;
using com.alremex.meat.gameutil;
using com.galvetia.multipacks.generic;

namespace com.alremex.flappingbird
{
    public class OffscreenScroller : Sprite
    {
        public OffscreenScroller(Image image)
        {
            this.image = image;
            // The offsets make the image draw centred on its location; with integer division a
            // 101-pixel-wide image gets -50.
            h_offset = -(image.Width / 2);
            v_offset = -(image.Height / 2);
            image_width = image.Width;
            image_height = image.Height;

            Actor = new Actor(image);
        }

        /// <summary>
        /// Keeps scroll_offset in [0, image_width) only while the amount is at most image_width in
        /// size, because at most one wrap is applied. With width 100, offset 90 and shift 20, the
        /// sum 110 becomes 10; with shift -20 from 10, -10 becomes 90.
        /// </summary>
        public virtual void shift(int amount)
        {
            scroll_offset += amount;
            if (scroll_offset >= image_width)
            {
                scroll_offset -= image_width;
            }
            else if (scroll_offset < 0)
            {
                scroll_offset += image_width;
            }
        }

        public override bool drawToScreen(float fh, float fv, Graphics g)
        {
            int h = Movie.Round(fh);
            int v = Movie.Round(fv);

            // With no offset, one whole draw is enough.
            if (scroll_offset == 0)
            {
                g.DrawImage(image, h + h_offset, v + v_offset, Graphics.TopLeft);
            }
            else
            {
                // With width 100 and offset 30, image columns 0-69 go to screen x+30..x+99, and
                // the columns drawn in the next call fill x..x+29, so the picture wraps instead of
                // leaving a gap.
                g.DrawRegion(image, 0, 0,
                                image_width - scroll_offset, image_height,
                                0,
                                h + h_offset + scroll_offset, v + v_offset,
                                Graphics.TopLeft);

                g.DrawRegion(image, image_width - scroll_offset, 0,
                                scroll_offset, image_height,
                                0,
                                h + h_offset, v + v_offset,
                                Graphics.TopLeft);
            }
            // Always reports true; no case here stops drawing.
            return true;
        }

        public virtual int ScrollOffset { get { return scroll_offset; } }

        public virtual void reset() { scroll_offset = 0; }

        private Image image;

        int scroll_offset = 0;

        int h_offset;
        int v_offset;

        int image_width;
        int image_height;
    }

    public class ParallaxLayer : Scene
    {
        public ParallaxLayer(string filename, float speed) : this(filename, speed, 0) { }

        public ParallaxLayer(string filename, float speed, float spacing)
        {
            this.speed = speed;
            this.spacing = spacing;
            this.speed = speed;
            this.actor = new Actor(Movie.CreateImage(filename));

            // Copies here are placed edge to edge, with the gap only limiting how far the fill
            // goes. While constructing, going_fast is false and both height fields are still zero,
            // so these copies get normal speed and no random height.
            float lastRight = 0;
            while (lastRight + spacing < MenuMovie.game_width)
            {
                Sprite sprite = CreateSprite(lastRight);
                lastRight = sprite.Right;
            }
        }

        private Sprite CreateSprite (float left)
        {
            Sprite sprite = new Sprite(actor);
            sprite.Left = left;
            com.alremex.meat.motion.MoveBy mb = new com.alremex.meat.motion.MoveBy();
            mb.Velocity = !going_fast ? speed : speed * 2;
            sprite.HMotion = mb;
            sprite.setMotionLimits(0, int.MinValue, int.MaxValue, int.MaxValue);
            addSprite(sprite);
            // update uses this sprite to decide when to append the next copy.
            last_sprite = sprite;

            if (max_height != 0 || min_height != 0)
            {
                // Random offset in [min_height, max_height), written to loc[1].
                float rand = Movie.randRange((int)(max_height - min_height));
                rand += min_height;
                sprite.loc[1] = rand;
            }
            return sprite;
        }

        /// <summary>
        /// With game width 480, gap 20 and last right edge 455, the sum 475 is at most 480, so a
        /// copy starts at 475. At most one copy is added per call, however far the last sprite has
        /// moved.
        /// </summary>
        public override bool update()
        {
            if (last_sprite.Right + spacing <= MenuMovie.game_width)
            {
                last_sprite = CreateSprite(last_sprite.Right + spacing);
            }

            return true;
        }

        public bool Scrolling
        {
            set
            {
                scrolling = value;
                // Stopping sets velocity 0; restarting uses the doubled speed while going_fast
                // is set, as new copies do.
                for (Sprite s = Root; s != null; s = s.next)
                {
                    com.alremex.meat.motion.Motion m = s.HMotion;
                    if (m != null)
                    {
                        if (scrolling)
                        {
                            m.Velocity = !going_fast ? speed : speed * 2;
                        }
                        else
                        {
                            m.Velocity = 0;
                        }
                    }
                }
            }

            get { return scrolling; }
        }

        /// <summary>
        /// Applies even while Scrolling is false, so it restarts a stopped layer. The flag also
        /// makes later copies from CreateSprite move at double speed.
        /// </summary>
        public void SpeedUp()
        {
            for (Sprite s = Root; s != null; s = s.next)
            {
                com.alremex.meat.motion.Motion m = s.HMotion;
                if (m != null)
                {
                    m.Velocity = speed * 2;
                }
            }
            going_fast = true;
        }

        public void SlowDown()
        {
            for (Sprite s = Root; s != null; s = s.next)
            {
                com.alremex.meat.motion.Motion m = s.HMotion;
                if (m != null)
                {
                    m.Velocity = speed;
                }
            }
            going_fast = false;
        }

        private bool scrolling = true;
        private Actor actor;
        private float speed;
        private Sprite last_sprite;
        float spacing;
        /// <summary>
        /// These are read only in CreateSprite, so setting them affects copies made afterwards and
        /// not those already placed.
        /// </summary>
        public float max_height;
        public float min_height;
        bool going_fast;
    }


    public class Cloud : Scene
    {
        public Cloud(string filename, float speed, float min_spacing, float max_spacing,
                        float min_y, float max_y, int n_actors)
        {
            this.speed = speed;
            this.min_spacing = min_spacing;
            this.max_spacing = max_spacing;
            this.min_y = min_y;
            this.max_y = max_y;
            this.actors = new com.alremex.meat.Actor[n_actors];

            for (int i = 0; i < n_actors; i++)
            {
                // A base name "cloud" with 3 actors loads cloud1.png, cloud2.png and cloud3.png.
                this.actors[i] = new Actor(Movie.CreateImage(filename + (i + 1) + ".png"));
            }

            float lastRight = 0;
            // Unlike ParallaxLayer, the height and spacing ranges come from the constructor, so
            // these first clouds already get random heights and extra gaps. The next cloud starts
            // at the shifted right edge.
            while (lastRight + min_spacing < MenuMovie.game_width)
            {
                Sprite sprite = CreateSprite(lastRight);
                lastRight = sprite.Right;
            }
        }

        public void SetTint(MEATColor tint)
        {
            // The tint is kept so that clouds created later get it too.
            this.tint = tint;
            for (Sprite sprite = Root; sprite != null; sprite = sprite.next)
            {
                sprite.Tint = this.tint;
            }
        }


        private Sprite CreateSprite(float left)
        {
            Sprite sprite = new Sprite(this.actors[Movie.randRange(this.actors.Length)]);

            sprite.Left = left;

            com.alremex.meat.motion.MoveBy mb = new com.alremex.meat.motion.MoveBy();
            mb.Velocity = speed;
            sprite.HMotion = mb;
            sprite.setMotionLimits(0, int.MinValue, int.MaxValue, int.MaxValue);

            addSprite(sprite);
            last_sprite = sprite;

            if (min_y != 0 || max_y != 0)
            {
                float rand = Movie.randRange((int)(max_y - min_y));
                rand += min_y;
                sprite.loc[1] = rand;
            }

            // The extra gap is added after the sprite joins the scene. With min 40 and max 100,
            // update starts the sprite 40 past the last edge, and this moves it further by
            // randRange(60).
            int acc = Movie.randRange((int)(max_spacing - min_spacing));
            sprite.Left += acc;

            if (this.tint != null) 
            {
                sprite.Tint = this.tint;
            }

            MEAT.Platform.Debug("Adding Cloud At " + sprite.loc[0] + "," + sprite.loc[1]);

            return sprite;
        }

        public override bool update()
        {
            if (last_sprite.Right + min_spacing <= MenuMovie.game_width)
            {
                last_sprite = CreateSprite(last_sprite.Right + min_spacing);
            }

            return true;
        }

        public bool Scrolling
        {
            set
            {
                scrolling = value;
                // There is no null check here, because every sprite made by CreateSprite has a
                // MoveBy motion.
                for (Sprite s = Root; s != null; s = s.next)
                {
                    com.alremex.meat.motion.Motion m = s.HMotion;
                    if (scrolling)
                    {
                        m.Velocity = speed;
                    }
                    else
                    {
                        m.Velocity = 0;
                    }
                }
            }

            get { return scrolling; }
        }

        private bool scrolling = true;
        public float min_y;
        public float max_y;
        private Actor[] actors;
        private float speed;
        private Sprite last_sprite;
        public float min_spacing;
        public float max_spacing;

        MEATColor tint;
    }
}
