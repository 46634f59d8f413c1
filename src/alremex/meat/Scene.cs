/*
 * Holds child sprites in a doubly linked list kept in ascending channel order, with root as the
 * lowest channel and the cached foreground as the tail. Update and collision passes walk from root
 * forward, drawing goes root to tail so higher channels paint over lower ones, and pointer events
 * go from the tail backward so the topmost child gets the first chance. While each child is drawn,
 * the scene's own scale, rotation, opacity and tint are folded into it and then restored. An
 * optional clip shape narrows Movie.current_clip during the draw, and the scene's size comes
 * either from the constructor or from the union of its children's bounds.
 */
using System;

namespace com.alremex.meat {
    public class Scene : Sprite {
        public Scene() {}

        /// <summary>
        /// When true, update and checkCollisions return true at once, without visiting any child or
        /// the base class.
        /// </summary>
        public bool frozen;

        /// <summary>
        /// Head of the child list, holding the lowest channel; null when the scene is empty.
        /// </summary>
        private Sprite root;
        /// <summary>
        /// Fixed area in local coordinates, set by the four-argument constructor; when it is null,
        /// addSprite falls back to calculateDefaultBounds.
        /// </summary>
        private MEATRectangle bounds;
        /// <summary>
        /// Union of the children's bounds; translateBounds reads it only when bounds is null.
        /// </summary>
        private MEATRectangle default_bounds;
        private MEATRectangle clip_shape;
        /// <summary>
        /// Reused output of the Bounds getter, so every caller receives this same instance;
        /// translateBounds rewrites only its x and y.
        /// </summary>
        private MEATRectangle scratch_bounds;
        /// <summary>
        /// Distance between the draw position and loc, set at the start of drawToScreen and used to
        /// place the background fill.
        /// </summary>
        private float h_screen_offset;
        private float v_screen_offset;
        
        /// <summary>
        /// The blank actor means the scene paints nothing of its own unless the actor is changed.
        /// The clip shape starts as the full area, so children are clipped to it.
        /// </summary>
        public Scene(int x, int y, int width, int height): base(Actor.blank_actor) {
            bounds = new MEATRectangle (x, y, width, height);
            scratch_bounds = new MEATRectangle (x, y, width, height);
            clip_shape = new MEATRectangle(x, y, width, height);
            CollisionBoundary = com.alremex.meat.CollisionBoundary.FromRect(new MEATRectangle(x, y, width, height));
        }

        /// <summary>
        /// Under redraw_mode NEVER, drawing still goes ahead when this is true and Movie.hidden is
        /// set.
        /// </summary>
        private bool redraw_when_hidden = false;

        internal bool root_scene = false;
         
        public override CollisionBoundary CollisionBoundary {
            get { return base.CollisionBoundary; }
            set { collision_boundary = value; }
        }

        /// <summary>
        /// The getter shifts the stored x and y by loc on every read. For example, bounds
        /// (10,20,100,50) with loc (5,5) gives (15,25,100,50).
        /// </summary>
        public override MEATRectangle Bounds {
            get {
                translateBounds (loc [0], loc [1]);
                return (scratch_bounds != null) ? scratch_bounds : empty_bounds;
            }
            set {
                bounds.CopyFrom (value);
            }
        }
        
        /// <summary>
        /// Walks the list to the first node whose channel is strictly greater and inserts before
        /// it, so a new sprite goes after existing ones of equal channel. With channels 1,3,3,
        /// adding channel 3 reaches the tail and is appended, while adding channel 2 lands before
        /// the first 3. The foreground cache is reset because the tail may change.
        /// </summary>
        public void addSprite(Sprite sprite, int c) {
            foreground = null;
            sprite.channel = c;
            if (this.root == null) {
                this.root = sprite;
                sprite.next = null;
                sprite. last = null;
            }
            else {
                for (Sprite link = this.root; link != null; link = link.next) {
                    if (link.channel > c) {
                        sprite.next = link;
                        sprite.last = link.last;
                        if (sprite. last != null)
                            sprite.last.next = sprite;
                        link.last = sprite;
                        // Inserting before the head makes the new sprite the root.
                        if (this.root == link)
                            this.root = sprite;
                        link = null;
                        break;
                    }
                    else 
                        if (link.next == null) {
                            link.next = sprite;
                            sprite. last = link;
                            sprite.next = null;
                            link = null;
                            break;
                        }
                }
            }
            if (this.bounds == null)
                    calculateDefaultBounds();
            // ONSTAGE marks the sprite as a member of a scene; removeSprite clears it.
            sprite.flags |= ONSTAGE;
        }
        
        public void addSprite(Sprite s) {
            // Uses whatever channel the sprite already carries.
            this.addSprite(s, s.channel);
        }
        
        /// <summary>
        /// After the base handling, each child is told with its own observer and then unlinked.
        /// next is read first because removeSprite clears link.next.
        /// </summary>
        internal override void observerSpriteDied(SpriteObserver observer) {
            base.observerSpriteDied(observer);
            Sprite next;
            Sprite link = root;
            while (link != null) {
                next = link.next;
                link.observerSpriteDied(link.observer);
                removeSprite(link);
                link = next;
            }            
        }

        /// <summary>
        /// Expects the sprite to be linked into this scene's list. Its neighbours are joined around
        /// it, root advances if it was the head, and its own links and ONSTAGE flag are cleared.
        /// </summary>
        public void removeSprite(Sprite sprite) {
            if (sprite.last != null)
                sprite.last.next = sprite.next;
            if (sprite.next != null)
                sprite.next.last = sprite.last;
            if (this.root == sprite)
                this.root = sprite.next;
            foreground = null;
            sprite.next = null;
            sprite.last = null;
            sprite.flags &= ~(ONSTAGE);
        }
        
        private MEATColor bgcolor = null;
        public virtual MEATColor BgColor {
            set { bgcolor = value; }
            get {return bgcolor;}
        }

        /// <summary>
        /// Only children carrying both CHECK_COLLISIONS and UPDATE are checked, and this happens
        /// before the scene's own check.
        /// </summary>
        internal override bool checkCollisions(byte timestamp) {
            if (frozen)
                return true;
            for (Sprite link = root; link != null; link = link.next)
                if (((link.flags & CHECK_COLLISIONS) > 0) &&
                    ((link.flags & UPDATE) > 0))
                    link.checkCollisions(timestamp);
            return base.checkCollisions(timestamp);
        }      

        /// <summary>
        /// Children are updated before the scene itself, and only those with the UPDATE flag.
        /// </summary>
        internal sealed override bool update(byte timestamp) {
            if (frozen)
                return true;
            for (Sprite link = root; link != null; link = link.next)
                    if ((link.flags & UPDATE) > 0)
                            link.update(timestamp);
            return base.update(timestamp);
        }

        /// <summary>
        /// next is taken before the links are cleared so the walk can continue; each node ends with
        /// both links null.
        /// </summary>
        public virtual void clear() {
            Sprite next;
            Sprite link = root;
            while (link != null) {
                next = link;
                link = link.next;
                next.last = null;
                next.next = null;
            }
            root = null;
        }

        /// <summary>
        /// ALWAYS draws every frame and NEVER skips the draw. A positive value is decremented on
        /// each drawn frame outside transitions, so ONCE (1) draws one frame and then turns into
        /// NEVER.
        /// </summary>
        public int redraw_mode = ALWAYS;
        public const int ALWAYS = 804001;
        public const int NEVER = 0;
        public static int ONCE = 1;

        /// <summary>
        /// Shared result of translateClipShape, which can end up installed as Movie.current_clip.
        /// </summary>
        MEATRectangle scratch_rect = new MEATRectangle();

        /// <summary>
        /// Intersects two x,y,width,height rectangles in place, keeping the larger left and top
        /// edges and the smaller right and bottom edges. For example, original (0,0,100,100)
        /// clipped by (50,20,200,30) becomes (50,20,50,30). Negative results are clamped to 0, so
        /// rectangles that don't overlap end with zero width or height.
        /// </summary>
        private static void ClipRect(MEATRectangle original, MEATRectangle clip) {
            float fp_min_x = (original [0] > clip [0]) ? original [0] : clip [0];
            float fp_min_y = (original [1] > clip [1]) ? original [1] : clip [1];
            float fp_diff_x = (original [0] + original [2] < clip [0] + clip [2]) ? original [0] + original [2] - fp_min_x : clip [0] + clip [2] - fp_min_x;
            float fp_diff_y = (original [1] + original [3] < clip [1] + clip [3]) ? original [1] + original [3] - fp_min_y : clip [1] + clip [3] - fp_min_y;
            
            original[0] = (fp_min_x > 0) ? fp_min_x : 0;
            original[1] = (fp_min_y > 0) ? fp_min_y : 0;
            original[2] = (fp_diff_x > 0) ? fp_diff_x : 0;
            original[3] = (fp_diff_y > 0) ? fp_diff_y : 0;
        }

        /// <summary>
        /// These choose which of the scene's transforms DrawSprite passes to each child; only the
        /// two rotation flags are exposed as properties.
        /// </summary>
        private bool scale_sprites = true;
        private bool scale_locations = true;
        private bool rotate_sprites = true;
        private bool rotate_locations = true;
        /// <summary>
        /// Always returns true, so drawing never causes a parent to drop the scene.
        /// </summary>
        public override bool drawToScreen(float h, float v, Graphics g) {
            // During a transition, the redraw mode is neither honoured nor counted down.
            if (!Movie.transition_in_progress) {
                if (redraw_mode == NEVER) {
                    if (!redraw_when_hidden || !Movie.hidden) {
                        return true;
                    }
                }
                // The countdown happens before drawing, so the frame on which the mode is 1 is
                // still drawn.
                if ((redraw_mode != ALWAYS) && (redraw_mode > 0))
                    redraw_mode--;
            }
            h_screen_offset = h - loc [0];
            v_screen_offset = v - loc [1];
            MEATRectangle savedClip = Movie.current_clip;
            MEATRectangle my_clip_absolute = null;
            // The clip is in local coordinates and is shifted by the draw position. A TempClip
            // replaces it for this single frame and is cleared just below.
            if (clip_shape != null) {
                if (temp_clip == null)
                    my_clip_absolute = translateClipShape (h, v);
                else {
                    my_clip_absolute = new MEATRectangle ();
                    my_clip_absolute.CopyFrom (temp_clip);
                    my_clip_absolute [0] += h;
                    my_clip_absolute [1] += v;
                }
                // Scaling multiplies the position as well as the size, so the clip scales about
                // the screen origin.
                if ((ScaleX != 1) || (ScaleY != 1)) {
                    my_clip_absolute [0] *= ScaleX;
                    my_clip_absolute [1] *= ScaleY;
                    my_clip_absolute [2] *= ScaleX;
                    my_clip_absolute [3] *= ScaleY;
                }
                // Intersecting with the enclosing clip keeps a nested scene inside its parent's
                // clip. The previous clip is restored after the children are drawn.
                ClipRect (my_clip_absolute, Movie.current_clip);
                Movie.current_clip = my_clip_absolute;
                g.SetClip (my_clip_absolute.IntX, my_clip_absolute.IntY, my_clip_absolute.IntWidth, my_clip_absolute.IntHeight);
                temp_clip = null;
                if (bgcolor != null) {
                    g.SetColor (bgcolor);
                    g.FillRect (my_clip_absolute.IntX, my_clip_absolute.IntY, my_clip_absolute.IntWidth, my_clip_absolute.IntHeight);
                }
            }
            // Without a clip shape, the fill covers Bounds, which already includes loc, and adding
            // h - loc moves it to the screen. For example, local x 10, loc 5 and h 105 give 15 +
            // 100 = 115, which is h + 10.
            if ((bgcolor != null) && (scratch_bounds != null) && (clip_shape == null)) {
                MEATRectangle display_rect = new MEATRectangle();
                display_rect.CopyFrom(Bounds);
                if ((ScaleX != 1) || (ScaleY != 1)) {
                    display_rect [0] *= ScaleX;
                    display_rect [1] *= ScaleY;
                    display_rect [2] *= ScaleX;
                    display_rect [3] *= ScaleY;
                }
                g.SetColor (bgcolor);
                g.FillRect ((int) Math.Round(display_rect [0] + h_screen_offset), (int) Math.Round(display_rect [1] + v_screen_offset), display_rect.IntWidth, display_rect.IntHeight);
            }
            if (actor != Actor.blank_actor)
                base.drawToScreen (h, v, g);
            Sprite next;
            Sprite link = root;
            // next is saved first because DrawSprite may unlink the sprite when its draw fails.
            while (link != null) {
                next = link.next;
                DrawSprite (link, h, v, g);
                link = next;
            }
            if (clip_shape != null) {
                Movie.current_clip = savedClip;
                g.SetClip (savedClip.IntX, savedClip.IntY, savedClip.IntWidth, savedClip.IntHeight);
            }
            return true;
        }
        
        /// <summary>
        /// Folds the scene's transforms into the child, draws it, then puts back the saved values
        /// so the child's own state is unchanged. The location is always saved, because scaling and
        /// rotation both rewrite loc.
        /// </summary>
        private void DrawSprite(Sprite sprite, float h, float v, Graphics g) {
            // Scene scaling / rotation
            float savedSx = 0;
            float savedSy = 0;
            float savedR = 0;
            float savedOpac = 0;
            float savedLocation_x = sprite.loc [0];
            float savedLocation_y = sprite.loc [1];
            MEATColor savedTint = MEATColor.White;
            if (ScaleX != 1.0) {
                if (scale_sprites) {
                    savedSx = sprite.ScaleX;
                    sprite.ScaleX = savedSx * ScaleX;
                }
                if (scale_locations) {
                    sprite.loc [0] *= ScaleX; 
                }
            }
            if (ScaleY != 1.0) {
                if (scale_sprites) {
                    savedSy = sprite.ScaleY;
                    sprite.ScaleY = savedSy * ScaleY;
                }
                if (scale_locations) {
                    sprite.loc [1] *= ScaleY; 
                }
            }
            // Rotation turns the child's already scaled location about the scene's origin.
            if (Rotation != 0) {
                if (rotate_sprites) {
                    savedR = sprite.Rotation;
                    sprite.Rotation = savedR + Rotation;
                }
                if (rotate_locations) {
                    RotateSpriteLocation (sprite, Rotation);
                }
            }
            if (Opacity != 1.0) {
                savedOpac = sprite.Opacity;
                sprite.Opacity = savedOpac * Opacity;
            }
            if (Tint != null) {
                savedTint = sprite.Tint;
                sprite.Tint = (savedTint != null) ? MultiplyTints (savedTint, Tint) : Tint;
            }
            // A child whose draw returns false is killed and unlinked, but the restore below still
            // runs on it.
            if (!sprite.draw (h, v, g)) { 
                sprite.die ();
                removeSprite (sprite);
            }
            // end scale / rotation 
            if (ScaleX != 1.0) {
                if (scale_sprites) {
                    sprite.ScaleX = savedSx;
                }
                if (scale_locations) {
                    sprite.loc [0] = savedLocation_x;
                }
            }
            if (ScaleY != 1.0) {
                if (scale_sprites) {
                    sprite.ScaleY = savedSy;
                }
                if (scale_locations) {
                    sprite.loc [1] = savedLocation_y;
                }
            }
            if (Rotation != 0) {
                if (rotate_sprites) {
                    sprite.Rotation = savedR;
                }
                if (rotate_locations) {
                    // Both coordinates come from the original values, which undoes scaling and
                    // rotation of the location together.
                    sprite.loc [0] = savedLocation_x;
                    sprite.loc [1] = savedLocation_y;
                }
            }
            // end rotation 
            if (Opacity != 1.0) {
                sprite.Opacity = savedOpac;
            }
            if (Tint != null) {
                sprite.Tint = savedTint;
            }
        }
        
        /// <summary>
        /// Multiplies the channels one by one (255 standing for 1) into a new colour, leaving both tints as they are.
        /// </summary>
        private MEATColor MultiplyTints(MEATColor t1, MEATColor t2) {
            // The arithmetic is integer, so for example 128 * 128 / 255 gives 64; the product
            // never goes above 255, so it fits in a byte.
            MEATColor product = new MEATColor();
            product.RedValue = (byte)(t1.RedValue * t2.RedValue / 255);
            product.GreenValue = (byte)(t1.GreenValue * t2.GreenValue / 255);
            product.BlueValue = (byte)(t1.BlueValue * t2.BlueValue / 255);
            product.AlphaValue = (byte)(t1.AlphaValue * t2.AlphaValue / 255);
            return product;
        }      
        
        /// <summary>
        /// Applies a standard 2D rotation about the origin to the sprite's location in place. For
        /// example, at 90 degrees, (1,0) becomes roughly (0,1), subject to float error.
        /// </summary>
        public void RotateSpriteLocation(Sprite sprite, float fp_deg) {
            float fp_angle = MEATVector.ToRadians (fp_deg);
            float fp_sin = (float) Math.Sin (fp_angle);
            float fp_cos = (float) Math.Cos (fp_angle);
            float fp_newx = fp_cos * sprite.loc [0] - fp_sin * sprite.loc [1];
            float fp_newy = fp_sin * sprite.loc [0] + fp_cos * sprite.loc [1];
            sprite.loc [0] = fp_newx;
            sprite.loc [1] = fp_newy;
        }

        /// <summary>
        /// Shared zero rectangle that Bounds returns while scratch_bounds is still null.
        /// </summary>
        internal static readonly MEATRectangle empty_bounds = new MEATRectangle(0, 0, 0, 0);
        
        /// <summary>
        /// One-shot clip override in local coordinates, consumed by the next drawToScreen that has
        /// a clip shape.
        /// </summary>
        MEATRectangle temp_clip = null;
        public MEATRectangle TempClip {
            set { temp_clip = value; }
        }
        
        /// <summary>
        /// Unions the Bounds of every child, then makes that union the collision boundary and
        /// shifts scratch_bounds by loc. An empty list returns early and leaves earlier values as
        /// they are. When bounds is set, translateBounds takes x and y from it, while the width and
        /// height stay those of the union.
        /// </summary>
        public virtual void calculateDefaultBounds() {
            if (default_bounds == null) {
                default_bounds = new MEATRectangle();
                scratch_bounds = new MEATRectangle();
            }
            Sprite link = root;
            if (link == null)
                return;
            default_bounds.CopyFrom(link.Bounds);
            link = link.next;
            while (link != null) {
                default_bounds = MEATRectangle.Union (default_bounds, link.Bounds);
                link = link.next;
            }
            scratch_bounds.CopyFrom (default_bounds);
            CollisionBoundary = com.alremex.meat.CollisionBoundary.FromRect (default_bounds [0], default_bounds [1], default_bounds [2], default_bounds [3]);
            translateBounds (loc [0], loc [1]);
        }

        /// <summary>
        /// Same as calculateDefaultBounds, but it unions each child's collision bounding box
        /// instead of its Bounds.
        /// </summary>
        public virtual void calculateDefaultBoundsWithCollisionRects() {
            if (default_bounds == null) {
                default_bounds = new MEATRectangle();
                scratch_bounds = new MEATRectangle();
            }
            Sprite link = root;
            if (link == null)
                return;
            default_bounds.CopyFrom(link.CollisionBoundary.BoundingBox);
            link = link.next;
            while (link != null) {
                default_bounds = MEATRectangle.Union (default_bounds, link.CollisionBoundary.BoundingBox);
                link = link.next;
            }
            scratch_bounds.CopyFrom (default_bounds);
            CollisionBoundary = com.alremex.meat.CollisionBoundary.FromRect (default_bounds [0], default_bounds [1], default_bounds [2], default_bounds [3]);
            translateBounds (loc [0], loc [1]);
        }

        /// <summary>
        /// The rectangle is in local coordinates, relative to the scene's position.
        /// </summary>
        public virtual void SetClipShape(int x, int y, int width, int height) {
            clip_shape = new MEATRectangle ();
            clip_shape [0] = x;
            clip_shape [1] = y;
            clip_shape [2] = width;
            clip_shape [3] = height;
        }
        
        public virtual MEATRectangle ClipShape {
            get { return clip_shape; }
            set { clip_shape = value; }
        }
        
        /// <summary>
        /// Takes back the loc that translateBounds added, so the clip matches the last computed
        /// bounds in local coordinates.
        /// </summary>
        public virtual void SetClipShapeToBounds() {
            clip_shape = new MEATRectangle (scratch_bounds [0] - loc [0], scratch_bounds [1] - loc [1], scratch_bounds [2], scratch_bounds [3]);
        }
        
        /// <summary>
        /// Returns the shared scratch_rect, so each call overwrites the previous result.
        /// </summary>
        private MEATRectangle translateClipShape(float h, float v) {
            if (clip_shape == null)
                return null;
            scratch_rect [0] = clip_shape [0] + h;
            scratch_rect [1] = clip_shape [1] + v;
            scratch_rect [2] = clip_shape [2];
            scratch_rect [3] = clip_shape [3];
            return scratch_rect;
        }
        
        /// <summary>
        /// Moves only the position; the width and height stay as they were last set.
        /// </summary>
        private void translateBounds(float h, float v) {
            if (bounds != null) {
                scratch_bounds [0] = bounds [0] + h;
                scratch_bounds [1] = bounds [1] + v;
            }
            else if (default_bounds != null) {
                scratch_bounds [0] = default_bounds [0] + h;
                scratch_bounds [1] = default_bounds [1] + v;
            }
        }
        
        /// <summary>
        /// First child; the others are reached through next.
        /// </summary>
        public virtual Sprite Root {
            get { return root; }
        }
        
        /// <summary>
        /// Insertion sort over the list, used after channels change. Each node that is out of order
        /// moves back past only strictly greater channels, which keeps equal channels in order. For
        /// example, 1,5,3: at 3 the walk goes back past 5 to 1 and relinks the list as 1,3,5. A
        /// node with no smaller or equal channel before it becomes the new root.
        /// </summary>
        public virtual void zSort() {
            if (root == null)
                return;
            Sprite link1 = root.next;
            while (link1 != null) {
                if (link1.last.channel > link1.channel) {
                    Sprite next = link1.next;
                    Sprite sprite = link1.last;
                    while ((sprite != null) && (sprite.channel > link1.channel)) {
                        sprite = sprite.last;
                    }
                    link1.last.next = link1.next;
                    if (link1.next != null)
                        link1.next.last = link1.last;
                    if (sprite == null) {
                        link1.last = null;
                        link1.next = root;
                        root.last = link1;
                        root = link1;
                    }
                    else {
                        link1.next = sprite.next;
                        link1.last = sprite;
                        sprite.next = link1;
                        link1.next.last = link1;
                    }
                    // Continues from the node that followed before the move.
                    link1 = next;
                }
                else 
                    link1 = link1.next;
            }
            foreground = null;
        }
        
        /// <summary>
        /// Walks from the tail toward the root, and each node that has a greater channel after it
        /// is moved forward past every greater channel. This leaves the list in descending order:
        /// 1,5,3 becomes 5,3,1.
        /// </summary>
        public virtual void zSortInverted() {
            if (root == null)
                return;
            // Resetting the cache makes ForegroundSprite recompute the tail before the walk
            // starts.
            foreground = null;
            Sprite link1 = ForegroundSprite;
            Sprite link2 = foreground;
            link2 = link2.last;
            while (link2 != null) {
                if (link2.next.channel > link2.channel) {
                    Sprite last = link2.last;
                    Sprite next = link2.next;
                    while ((next != null) && (next.channel > link2.channel)) {
                        next = next.next;
                    }
                    link2.next.last = link2.last;
                    if (link2.last != null)
                        link2.last.next = link2.next;
                    else 
                        root = link2.next;
                    if (next == null) {
                        link2.next = null;
                        link2.last = foreground;
                        foreground.next = link2;
                        // A node moved to the end becomes the new cached tail.
                        foreground = link2;
                    }
                    else {
                        link2.last = next.last;
                        link2.next = next;
                        next.last = link2;
                        link2.last.next = link2;
                    }
                    link2 = last;
                }
                else 
                    link2 = link2.last;
            }
        }
        
        public virtual void debugChannels() {
            for (Sprite link = root; link != null; link = link.next) 
            {
            }
        }
        
        /// <summary>
        /// Cached tail of the list; null means it must be recomputed.
        /// </summary>
        Sprite foreground;

        /// <summary>
        /// Walks to the last node; gives null for an empty scene.
        /// </summary>
        public virtual Sprite ForegroundSprite {
            get {
                if (foreground == null) {
                    Sprite link1;
                    for (link1 = root; (link1 != null) && (link1.next != null); link1 = link1.next);
                    foreground = link1;
                }
                return foreground;
            }
        }

        /// <summary>
        /// Chooses between plain hit testing and dispatch that tracks whether the pointer is over a
        /// sprite.
        /// </summary>
        public static bool LEGACY_POINTER_EVENTS = false;

        /// <summary>
        /// Converts the point to scene-local coordinates by subtracting the rounded loc, so rel_x
        /// 120 with loc 19.6 gives 100. The walk goes from the tail backward and stops at the first
        /// child that handles the event; only children with FLAG_DO_POINTER_EVENTS are tried. If
        /// none handles it, the base class gets the original coordinates.
        /// </summary>
        public override bool pointerEvent(PointerEvent pe, int rel_id, int rel_x, int rel_y) {
            int x_relative = rel_x - (int)Math.Round (loc [0]);
            int y_relative = rel_y - (int)Math.Round (loc [1]);
            
            for (Sprite link = ForegroundSprite; link != null; link = link.last) {
                if (link.getFlag (FLAG_DO_POINTER_EVENTS)) {
                    if (LEGACY_POINTER_EVENTS) {
                        if (legacyPointerEvent(link, pe, rel_id, x_relative, y_relative)) {
                            return true;
                        }
                    } else {
                        if (newPointerEvent(link, pe, rel_id, x_relative, y_relative)) {
                            return true;
                        }
                    }
                }
            }

            return base.pointerEvent(pe, rel_id, rel_x, rel_y);
        }

        /// <summary>
        /// The event passes to the child unchanged, and only when the point lies inside the child's
        /// collision boundary.
        /// </summary>
        private bool legacyPointerEvent(Sprite link, PointerEvent pe, int event_type, int x_relative, int y_relative) {
            if (link.CollisionBoundary.ContainsPoint(x_relative, y_relative) && link.pointerEvent(pe, event_type, x_relative, y_relative)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inside the boundary, a move becomes MOVE if the over flag is already set and
        /// PASSIVE_MOVE if not, and sets the flag. Drag sets the flag, release clears it, and other
        /// types pass through unchanged. Outside the boundary, a sprite that was under the pointer
        /// gets a single OUT event, except on release or drag; in every other outside case the flag
        /// is simply cleared.
        /// </summary>
        private bool newPointerEvent(Sprite link, PointerEvent pe, int event_type, int x_relative, int y_relative) {
            if (link.CollisionBoundary.ContainsPoint(x_relative, y_relative)) {
                int pointer_event = event_type;
                switch (event_type){
                case (PointerEvent.POINTER_EVENT_MOVE): case (PointerEvent.POINTER_EVENT_PASSIVE_MOVE):
                    if(link.getFlag(Sprite.FLAG_POINTER_OVER))
                        pointer_event = PointerEvent.POINTER_EVENT_MOVE;
                    else
                        pointer_event = PointerEvent.POINTER_EVENT_PASSIVE_MOVE;
                    link.setFlag(Sprite.FLAG_POINTER_OVER, true);
                    break;
                case PointerEvent.POINTER_EVENT_DRAG:
                    pointer_event = PointerEvent.POINTER_EVENT_DRAG;
                    link.setFlag(Sprite.FLAG_POINTER_OVER, true);
                    break;
                case PointerEvent.POINTER_EVENT_RELEASE:
                    pointer_event = PointerEvent.POINTER_EVENT_RELEASE;
                    link.setFlag(Sprite.FLAG_POINTER_OVER, false);
                    break;
                }
                
                if (link.pointerEvent(pe, pointer_event, x_relative, y_relative)) {
                    return true;
                }
            }else if(link.getFlag(Sprite.FLAG_POINTER_OVER) && event_type != PointerEvent.POINTER_EVENT_RELEASE && event_type != PointerEvent.POINTER_EVENT_DRAG){
                link.setFlag(Sprite.FLAG_POINTER_OVER, false);
                if (link.pointerEvent(pe, PointerEvent.POINTER_EVENT_OUT, x_relative, y_relative)) {
                    return true;
                }
            }else{
                link.setFlag(Sprite.FLAG_POINTER_OVER, false);
            }
            return false;
        }

        /// <summary>
        /// Recurses into child scenes first, then clears each child's actor, including the actors
        /// of those child scenes.
        /// </summary>
        public virtual void flush() {
            for (Sprite link = root; link != null; link = link.next) {
                if (link is Scene)
                    ((Scene) link).flush();
                link.Actor.clear();
            }
        }

        public bool RotateSpriteActors {
            get { return rotate_sprites; }
            set { rotate_sprites = value; }
        }
        
        public bool RotateSpriteLocations {
            get { return rotate_locations; }
            set { rotate_locations = value; }
        }
    }
}
