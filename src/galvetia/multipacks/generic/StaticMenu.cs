/*
 * Shows a vertical stack of option buttons that the user can move through with keys, taps, swipes
 * or held touch hotspots, and reports the chosen option's ID to a parent observer. addOption gives
 * each option a sprite backed by an off-screen image, and renderButton paints the button frame,
 * icon and text into it. Moving the selection either repaints at once, or starts a Bounce motion
 * on the newly selected sprite; per-step update callbacks then reflow the other buttons around
 * that sprite and motionEvent snaps it into place. The mode field gates input: keyDown acts only
 * in MODE_SELECT, and optionActivated, popup, popdown and scrolling leave that mode until
 * deactivate restores it. The static options_images pool is shared by every instance, with image i
 * backing option i.
 */
namespace com.galvetia.multipacks.generic
{
    using System;
    using com.alremex.meat;
    using com.alremex.meat.gameutil;
    using com.alremex.meat.java;
    using com.alremex.meat.legacy;
    using com.alremex.meat.motion;
    
    public class StaticMenu : Scene, SpriteObserver
    {
        /// <summary>
        /// Sprite flag bit that addOption sets per option; when the selected option has it,
        /// deactivate positions, shows and flashes the left/right arrows.
        /// </summary>
        private static readonly int FLAG_ADJUSTABLE = 512;
        
        /// <summary>
        /// Sprite flag bit that timerEvent reads once an activation finishes: when clear, the menu
        /// reports the ID and goes back to selection; when set, what happens follows
        /// disappear_mode.
        /// </summary>
        private static readonly int FLAG_REMOVE = 32768;
        
        /// <summary>
        /// Screen edges passed to popup and popdown; top and bottom give a vertical slide, left and
        /// right a horizontal one.
        /// </summary>
        public const int EDGE_TOP = 0;
        
        public const int EDGE_LEFT = 1;
        
        public const int EDGE_BOTTOM = 2;
        
        public const int EDGE_RIGHT = 3;
        
        /// <summary>
        /// ID saved by timerEvent before a popdown starts; motionEvent sends it to the parent when
        /// the slide ends.
        /// </summary>
        private int activated_option = 0;
        
        /// <summary>
        /// Size of the current scroll step; changeSelectedOptionScrolling resets it to
        /// SCROLL_SPEED_INIT, and the per-step callbacks raise or lower it.
        /// </summary>
        private int scroll_speed = 0;
        
        /// <summary>
        /// Y position where the scrolling sprite's motion expires, one button pitch from where it
        /// started; ScrollSpeed also uses it to choose the sign of the speed.
        /// </summary>
        private float scroll_target = 0.0f;
        
        /// <summary>
        /// Size of the popup or popdown step, kept between POPUP_SPEED_INIT and POPUP_SPEED_MAX by
        /// the increase and decrease helpers.
        /// </summary>
        private int popup_speed = 0;
        
        /// <summary>
        /// The constructor overwrites these five speed settings using GRID_SIZE; for example,
        /// GRID_SIZE 36 gives scroll init and increment 2, popup init 9, popup increment 2 and
        /// popup max 72.
        /// </summary>
        private int SCROLL_SPEED_INIT = 1;
        
        private int SCROLL_SPEED_INC = 1;
        
        private int POPUP_SPEED_INIT = 0;
        
        private int POPUP_SPEED_INC = 1;
        
        private int POPUP_SPEED_MAX = 64;
        
        /// <summary>
        /// IDs given to the four touch hotspot sprites in updateHotspots; update(Sprite) and the
        /// per-sprite pointerEvent recognise hotspots by these values, so an option given one of
        /// these IDs is handled as a hotspot.
        /// </summary>
        public const short ID_HOTSPOT_LEFT = 12032;
        
        public const short ID_HOTSPOT_RIGHT = 12033;
        
        public const short ID_HOTSPOT_UP = 12034;
        
        public const short ID_HOTSPOT_DOWN = 12035;
        
        public const short ID_HOTSPOT_CATCHALL = 12036;
        
        /// <summary>
        /// Bit flags tested with &amp; against scrollmode; when the SCROLLMODE_STATIC bit is set,
        /// checkForSwipe ignores drags.
        /// </summary>
        public static readonly int SCROLLMODE_FADE = 2;
        
        public static readonly int SCROLLMODE_STATIC = 4;
        
        /// <summary>
        /// Milliseconds that autorepeat waits after a press before the first repeat; AUTOREPEATS is
        /// the gap between later repeats.
        /// </summary>
        private readonly long AUTOREPEAT_DELAY = 250L;
        
        private readonly long AUTOREPEATS = 100L;
        
        /// <summary>
        /// When non-null, this colour fills each button image in renderButton and colours the
        /// background rectangle.
        /// </summary>
        private MEATColor colour_background = null;
        
        private MEATColor colour_background_outline = null;
        
        /// <summary>
        /// Edge recorded by the public popdown(edge); the private popdown() reads it later to
        /// choose the direction and the end point.
        /// </summary>
        private int popdown_edge = 0;
        
        /// <summary>
        /// Off-screen coordinate on the slide axis at which the popdown motion expires.
        /// </summary>
        private float popdown_location = 0.0f;
        
        /// <summary>
        /// The global movie, cast once when the menu is created; the constructor takes the four
        /// arrow actors from it.
        /// </summary>
        private MenuMovie movie = ((MenuMovie)(Movie.movie));
        
        /// <summary>
        /// Reused holder for the clip in force before drawToScreen narrows it, so the clip can be
        /// put back afterwards.
        /// </summary>
        private MEATRectangle cached_clip = new MEATRectangle();
        
        /// <summary>
        /// Position on the slide axis where a popup began; update(Sprite) compares the distance
        /// left against half of the distance from here to sticky_location.
        /// </summary>
        private float sticky_start = 0.0f;
        
        /// <summary>
        /// Edge and end coordinate given to popup; for the bottom edge, popup moves the end point
        /// up before using it.
        /// </summary>
        private int sticky_edge;
        
        private float sticky_location;
        
        /// <summary>
        /// Receives timerEvent(this, id) with the chosen option's ID; update and the pointer
        /// handlers also cast it to MenuMovie to forward LEFT and RIGHT keys, so those paths need a
        /// MenuMovie parent.
        /// </summary>
        private SpriteObserver parent;
        
        /// <summary>
        /// A single actor painted as the background of every button; its bounds set button_width
        /// and button_height, and renderButton switches its frame for the selected button.
        /// </summary>
        private Actor actor_button;
        
        public GraphicalFont font_text;
        
        /// <summary>
        /// Built again by updateFormatting; addOption hands the current object to each new text, so
        /// formatting setters called later do not reach texts that already exist.
        /// </summary>
        public ParagraphFormat format_text;
        
        private int format_alignment;
        
        private int format_spacing;
        
        private int format_baseline_shift;
        
        private int format_margin;
        
        /// <summary>
        /// Gap between the arrows and the selected button or the visible window, used by
        /// updateArrowPositioning.
        /// </summary>
        private int format_arrow_margin;
        
        /// <summary>
        /// Vertical gap between buttons; button_height plus this value is the pitch used for
        /// stacking, scrolling and height.
        /// </summary>
        private int format_button_spacing;
        
        /// <summary>
        /// Parallel lists indexed by option number: entry i in options_text, options_icons,
        /// options_gtext and options_sprites all belong to the same option.
        /// </summary>
        private Vector options_text;
        
        private Vector options_icons;
        
        /// <summary>
        /// Static pool of off-screen button images shared by every StaticMenu; option i of any
        /// instance paints into image i.
        /// </summary>
        static private Vector options_images = null;
        
        private Vector options_gtext;
        
        private Vector options_sprites;
        
        /// <summary>
        /// Background and outline sprites sit on channel 0 and stay hidden until a colour is set
        /// through BackgroundColour or BackgroundOutlineColour.
        /// </summary>
        private Sprite sprite_background;
        
        private Sprite sprite_background_outline;
        
        private DrawableRect rect_background;
        
        private DrawableRect rect_background_outline;
        
        /// <summary>
        /// Arrow groups: the vertical pair shows above and below the visible window, the horizontal
        /// pair beside the selected button.
        /// </summary>
        private Scene arrows_horizontal;
        
        private Scene arrows_vertical;
        
        private Sprite arrow_left;
        
        private Sprite arrow_right;
        
        private Sprite arrow_up;
        
        private Sprite arrow_down;
        
        /// <summary>
        /// Holds the option and icon sprites; its clip shape is the visible window, and
        /// updateBackground, updateArrowPositioning and drawToScreen all read it.
        /// </summary>
        private Scene scene_buttons;
        
        /// <summary>
        /// Invisible touch targets, discarded and rebuilt by updateHotspots each time the arrows
        /// are repositioned.
        /// </summary>
        private Scene scene_hotspots;
        
        private int n_options = 0;
        
        /// <summary>
        /// Total stack height, one pitch per option including the gap after the last; for example,
        /// 3 options with button_height 20 and spacing 4 give 72.
        /// </summary>
        private int height = 0;
        
        private int button_width;
        
        private int button_height;
        
        /// <summary>
        /// Index into the parallel lists; changeSelectedOptionScrolling sets it to -1 for a moment
        /// so the old button is painted as unselected.
        /// </summary>
        private int selected_option;
        
        /// <summary>
        /// Option index recorded on the last press, or -1 if the press missed every option; a
        /// release activates an option only if it matches this index.
        /// </summary>
        private int pointer_down_index = 0;
        
        // The menu may be in one of several modes.
        private const int MODE_SELECT = 0;
        
        /// <summary>
        /// MODE_ACTIVATE lasts while the chosen option flashes, MODE_SCROLL while a scroll motion
        /// runs, and MODE_POPUP and MODE_POPDOWN while the menu slides in or out.
        /// </summary>
        private const int MODE_ACTIVATE = 1;
        
        private const int MODE_SCROLL = 2;
        
        private const int MODE_POPUP = 3;
        
        private const int MODE_POPDOWN = 4;
        
        /// <summary>
        /// keyDown, update and pointer presses act only while this is MODE_SELECT; renderButton
        /// also reads it to decide whether the selected icon is shown live.
        /// </summary>
        private int mode;
        
        // If true, the options move past the limits (and reappear) instead of
        // clipping.
        public const int SCROLLMODE_CROPPED = 1;
        
        /// <summary>
        /// With the SCROLLMODE_CROPPED bit set, keyDown animates a scroll and SelectedOption
        /// centres the stack on the selection; with it clear, moves repaint at once.
        /// </summary>
        private int scrollmode = SCROLLMODE_CROPPED;
        
        public const int APPEARMODE_BASIC = 0;
        
        public const int APPEARMODE_POPUP = 1;
        
        private int appear_mode = APPEARMODE_BASIC;
        
        // Valid modes: DISAPPEARMODE_BASIC, DISAPPEARMODE_POPDOWN
        public const int DISAPPEARMODE_BASIC = 0;
        
        public const int DISAPPEARMODE_POPDOWN = 1;
        
        /// <summary>
        /// Read by timerEvent only for options that have FLAG_REMOVE; set to DISAPPEARMODE_POPDOWN
        /// by popdown(edge).
        /// </summary>
        private int disappear_mode = DISAPPEARMODE_BASIC;
        
        // ---- Basic ----
        private bool initialised = false;
        
        // ---- Touchscreen user interface ----
        private const int POINTER_DRAG_END = 16;
        
        /// <summary>
        /// Set when a hotspot is pressed and cleared on its release or drag end; update polls them
        /// and sends repeated keys through autorepeat.
        /// </summary>
        private bool hotspot_up_held = false;
        
        private bool hotspot_down_held = false;
        
        private bool hotspot_left_held = false;
        
        private bool hotspot_right_held = false;
        
        /// <summary>
        /// Milliseconds when the last press in MODE_SELECT arrived; the first repeat is timed from
        /// this.
        /// </summary>
        private long last_pointer_down = 0;
        
        /// <summary>
        /// Time of the most recent repeat, or 0 when no repeat has happened since the last press.
        /// </summary>
        private long last_autorepeat = 0;

         // used to help decide if the left/right arrows were
        // selected on the screen. 
        private float[] last_pointer_action = new float[2];
        
        /// <summary>
        /// Set once a drag passes the swipe threshold; it blocks more swipes until the next press
        /// or drag end, and stops the release from activating an option.
        /// </summary>
        private bool swiped = false;
        
        // Moving left/right/up/down
        private bool swipeheld_left;
        
        /// <summary>
        /// Swipe direction flags set by checkForSwipe and cleared by CancelSwipesHeld; update
        /// treats them like held hotspots.
        /// </summary>
        private bool swipeheld_right;
        
        private bool swipeheld_up;
        
        private bool swipeheld_down;
        
        /// <summary>
        /// Takes the button size from the button actor's bounds, then builds the child scenes in
        /// this order: buttons, vertical arrows, horizontal arrows, outline, background. Both
        /// background rectangles start with height 0, because no options exist yet.
        /// </summary>
        public StaticMenu(SpriteObserver parent, Actor button, GraphicalFont font) : 
                base()
        {
            // Set before anything else and never cleared here, so Initialised reads true once the
            // constructor returns.
            this.initialised = true;
            // for instance, button_width = movie.GRID_SIZE * 8, button_height = movie.GRID_SIZE *
            // 2 -- for an 8x2 grid.
            this.parent = parent;
            this.actor_button = button;
            this.font_text = font;
            this.button_width = button.Bounds.IntWidth;
            this.button_height = button.Bounds.IntHeight;
            this.format_arrow_margin = 2;
            this.scene_buttons = new Scene();
            this.addSprite(scene_buttons);
            // Holders
            this.options_text = new Vector();
            this.options_icons = new Vector();
            if (options_images == null)
            {
                options_images = new Vector();
            }
            this.options_gtext = new Vector();
            this.options_sprites = new Vector();
            // How to align the text.
            this.format_alignment = Graphics.RIGHT;
            // Line spacing
            this.format_spacing = ((MenuMovie)(MenuMovie.movie)).DefaultTextSpacing;
            // Adjust this for letters with descenders.
            this.format_baseline_shift = -1;
            // Margin around the menu text.
            this.format_margin = 0;
            // Currently in MODE_SELECT, waiting for input
            this.mode = MODE_SELECT;
            // Index order of arrow_actors as used here: 0 up, 1 left, 2 down, 3 right.
            this.arrow_left = new Sprite(movie.arrow_actors[1]);
            this.arrow_right = new Sprite(movie.arrow_actors[3]);
            this.arrow_up = new Sprite(movie.arrow_actors[0]);
            this.arrow_down = new Sprite(movie.arrow_actors[2]);
            this.arrows_vertical = new Scene();
            this.arrows_vertical.addSprite(arrow_up);
            this.arrows_vertical.addSprite(arrow_down);
            this.addSprite(arrows_vertical);
            // The vertical arrows flash from the start; the horizontal arrows stay hidden until an
            // adjustable option is selected.
            arrows_vertical.flash(ScrollingMenu.FLASH_FREQ);
            this.arrows_horizontal = new Scene();
            this.arrows_horizontal.addSprite(arrow_left);
            this.arrows_horizontal.addSprite(arrow_right);
            this.addSprite(arrows_horizontal);
            arrows_horizontal.hide();
            // rect_background is still null at this point, so the updateBackground call inside
            // updateFormatting does nothing yet.
            this.updateFormatting();
            // The outline is GRID_SIZE/12 pixels thick but never under 1; for example, 36 gives 3
            // and 6 gives 1.
            int outlinesize = Math.Max((MenuMovie.GRID_SIZE / 12), 1);
            // Rectangles are in menu coordinates centred on x = 0, matching the buttons, which
            // span from -button_width/2 to +button_width/2.
            this.rect_background_outline = new DrawableRect(-(this.button_width / 2) - this.format_margin - outlinesize, -this.format_margin - outlinesize, this.button_width + this.format_margin * 2 + outlinesize * 2, this.height + this.format_margin * 2 + outlinesize * 2);
            this.rect_background_outline.Fill = true;
            this.sprite_background_outline = new Sprite(new Actor(this.rect_background_outline));
            this.sprite_background_outline.channel = 0;
            this.addSprite(sprite_background_outline);
            this.sprite_background_outline.hide();
            this.rect_background = new DrawableRect(-(this.button_width / 2) - this.format_margin, -this.format_margin, this.button_width + this.format_margin * 2, this.height + this.format_margin * 2);
            this.sprite_background = new Sprite(new Actor(this.rect_background));
            this.sprite_background.channel = 0;
            this.addSprite(sprite_background);
            this.sprite_background.hide();
            // Integer division by grid size; for example, GRID_SIZE 72 gives scroll steps of 4,
            // popup start 18, popup step 4 and popup cap 144.
            this.SCROLL_SPEED_INIT = MenuMovie.GRID_SIZE / 18;
            this.SCROLL_SPEED_INC = MenuMovie.GRID_SIZE / 18;
            this.POPUP_SPEED_INIT = MenuMovie.GRID_SIZE / 4;
            this.POPUP_SPEED_INC = MenuMovie.GRID_SIZE / 18;
            this.POPUP_SPEED_MAX = MenuMovie.GRID_SIZE * 2;
        }
        
        public bool Initialised
        {
            get
            {
                return initialised;
            }
        }
        
        /// <summary>
        /// Only records the edge and switches the disappear mode; the slide starts later, in
        /// timerEvent, when a FLAG_REMOVE option finishes flashing, so call this before the
        /// activation.
        /// </summary>
        public void  popdown(int edge)
        {
            this.popdown_edge = edge;
            this.disappear_mode = DISAPPEARMODE_POPDOWN;
        }
        
        /// <summary>
        /// Starts the slide-out: it picks an off-screen end point past the chosen edge, with a
        /// negative speed toward top and left and a positive one toward bottom and right; for
        /// example, EDGE_TOP expires at -height - GRID_SIZE. Setting observer to this makes
        /// update(Sprite) speed the slide up on each step, and motionEvent reports the saved ID
        /// when it ends.
        /// </summary>
        private void  popdown()
        {
            this.arrows_vertical.hide();
            this.arrows_horizontal.hide();
            Directions direction = Directions.None;
            int set_speed = 0;
            switch (this.popdown_edge)
            {
                
                case EDGE_TOP:
                    this.popdown_location = -this.height - MenuMovie.GRID_SIZE;
                    direction = Directions.Vertical;
                    set_speed = -this.POPUP_SPEED_INIT;
                    break;
                
                case EDGE_LEFT:
                    this.popdown_location = -(this.button_width / 2) - MenuMovie.GRID_SIZE;
                    direction = Directions.Horizontal;
                    set_speed = -this.POPUP_SPEED_INIT;
                    break;
                
                case EDGE_BOTTOM:
                    this.popdown_location = Movie.height;
                    direction = Directions.Vertical;
                    set_speed = this.POPUP_SPEED_INIT;
                    break;
                
                case EDGE_RIGHT:
                    this.popdown_location = Movie.width + (this.button_width / 2) + MenuMovie.GRID_SIZE;
                    direction = Directions.Horizontal;
                    set_speed = this.POPUP_SPEED_INIT;
                    break;
                
            }
            // The speed magnitude restarts at POPUP_SPEED_INIT; the sign lives in the motion's
            // SPEED, which setPopupSpeed keeps.
            this.popup_speed = this.POPUP_SPEED_INIT;
            LegacyMotion motion = new Bounce(this, direction);
            motion.setProperty(LegacyMotion.EXPIRE_LOC_MODE, LegacyMotion.EXPIRE_LOC_MODE_LIMIT);
            motion.setProperty(Motion.P_HV, LegacyMotion.HV_HORIZONTAL);
            motion.setProperty(LegacyMotion.SPEED, set_speed);
            // A positive speed expires at EXPIRE_LOC and a negative one at EXPIRE_LOC_NEG, so the
            // limit is set on the side the menu moves toward.
            if (set_speed > 0)
            {
                motion.setProperty(LegacyMotion.EXPIRE_LOC, this.popdown_location);
            }
            else
            {
                motion.setProperty(LegacyMotion.EXPIRE_LOC_NEG, this.popdown_location);
            }
            // The motion is stored as HMotion for both axes, because setPopupSpeed and motionEvent
            // read it from there; vertical slides also call Initialize with the vertical
            // direction.
            this.HMotion = motion;
            if (direction == Directions.Vertical)
            {
                motion.Initialize(this, Directions.Vertical);
            }
            this.observer = this;
            this.mode = MODE_POPDOWN;
        }
        
        /// <summary>
        /// Places the menu just beyond the given edge, then slides it to location at a speed that
        /// rises until halfway and falls after. motionEvent then calls deactivate, which puts the
        /// menu back into MODE_SELECT.
        /// </summary>
        public void  popup(int edge, int location)
        {
            this.sticky_edge = edge;
            this.sticky_location = location;
            this.appear_mode = APPEARMODE_POPUP;
            this.arrows_vertical.hide();
            this.arrows_horizontal.hide();
            Directions direction = Directions.None;
            int set_speed = 0;
            switch (this.sticky_edge)
            {
                
                case EDGE_TOP:
                    this.Bottom = 0;
                    direction = Directions.Vertical;
                    set_speed = this.POPUP_SPEED_INIT;
                    // Read after Bottom, Right, Top or Left has been set, so sticky_start is the
                    // starting point of the slide.
                    this.sticky_start = loc[1];
                    break;
                
                case EDGE_LEFT:
                    this.Right = 0;
                    direction = Directions.Horizontal;
                    set_speed = this.POPUP_SPEED_INIT;
                    this.sticky_start = loc[0];
                    break;
                
                case EDGE_BOTTOM:
                    this.Top = Movie.height;
                    direction = Directions.Vertical;
                    set_speed = -this.POPUP_SPEED_INIT;
                    // For the bottom edge, the end point is moved up by the down arrow's bottom
                    // plus the button spacing.
                    this.sticky_location = this.sticky_location - (this.arrow_down.Bottom + this.format_button_spacing);
                    this.sticky_start = loc[1];
                    break;
                
                case EDGE_RIGHT:
                    this.Left = Movie.width;
                    direction = Directions.Horizontal;
                    set_speed = -this.POPUP_SPEED_INIT;
                    this.sticky_start = loc[0];
                    break;
                
            }
            this.popup_speed = this.POPUP_SPEED_INIT;
            LegacyMotion motion = new Bounce(this, direction);
            motion.setProperty(LegacyMotion.EXPIRE_LOC_MODE, LegacyMotion.EXPIRE_LOC_MODE_LIMIT);
            motion.setProperty(Motion.P_HV, LegacyMotion.HV_HORIZONTAL);
            motion.setProperty(LegacyMotion.SPEED, set_speed);
            if (set_speed > 0)
            {
                motion.setProperty(LegacyMotion.EXPIRE_LOC, this.sticky_location);
            }
            else
            {
                motion.setProperty(LegacyMotion.EXPIRE_LOC_NEG, this.sticky_location);
            }
            this.HMotion = motion;
            if (direction == Directions.Vertical)
            {
                motion.Initialize(this, Directions.Vertical);
            }
            // Makes this menu the observer of its own motion, so update(Sprite) receives the menu
            // itself and reads its loc.
            this.observer = this;
            this.mode = MODE_POPUP;
        }
        
        /// <summary>
        /// Linear search over the option sprites: the first option with a matching ID is selected,
        /// and an unknown ID leaves the selection as it was.
        /// </summary>
        public int SelectedOptionByID
        {
            set
            {
                int option = 0;
                Enumeration options = this.options_sprites.Elements();
                while (options.HasMoreElements())
                {
                    Sprite sprite = (Sprite)options.NextElement();
                    if (sprite.ID == value)
                    {
                        this.SelectedOption = option;
                        return ;
                    }
                    option++;
                }
            }
        }
        
        public int SelectedOption
        {
            set
            {
                // Only values that are too large are clamped, to the last index (to -1 when the
                // menu has no options); negative values are stored unchanged.
                if (value >= this.n_options)
                {
                    value = this.n_options - 1;
                }
                this.selected_option = value;
                int i;
                // Every button is painted again, so the old selection loses its highlighted frame
                // and live icon.
                for (i = 0; i < this.n_options; i++)
                {
                    this.renderButton(i);
                }
                if ((this.scrollmode & SCROLLMODE_CROPPED) > 0)
                {
                    // Centres the selected option at height/2; for example, 4 options with a pitch
                    // of 24 give height 96, so the selection sits at 48.
                    this.positionButtons(height / 2);
                }
            }
        }
        
        /// <summary>
        /// Lays the options out as a ring, starting with the selected one at pos and moving down
        /// one pitch at a time with wrap-around. When an option's bottom passes height, that option
        /// and all later ones move up by height; for example, with pitch 24 and height 72, an
        /// option placed at 84 drops to 12 and the next one goes to 36.
        /// </summary>
        private void  positionButtons(float pos)
        {
            int n = this.selected_option;
            float baseline = pos;
            for (int i = 0; i < this.n_options; i++)
            {
                Sprite option = (Sprite)this.options_sprites.ElementAt(n);
                option.loc[1] = baseline;
                if (option.Bottom > this.height)
                {
                    option.loc[1] -= this.height;
                    baseline -= this.height;
                }
                baseline += this.button_height + this.format_button_spacing;
                n += 1;
                if (n >= this.n_options)
                {
                    n = 0;
                }
            }
            this.positionIcons();
        }
        
        /// <summary>
        /// Copies only the y position from each option to its icon; the icon's x stays where
        /// addOption placed it.
        /// </summary>
        private void  positionIcons()
        {
            for (int i = 0; i < this.n_options; i++)
            {
                Sprite option = (Sprite)this.options_sprites.ElementAt(i);
                Sprite icon = (Sprite)this.options_icons.ElementAt(i);
                icon.loc[1] = option.loc[1];
            }
        }
        
        /// <summary>
        /// Takes effect at the next keyDown, SelectedOption or swipe check; the current layout is
        /// not changed here.
        /// </summary>
        public int Scrollmode
        {
            set
            {
                this.scrollmode = value;
            }
        }
        
        /// <summary>
        /// Stores the value and rebuilds format_text; renderButton reads format_alignment each time
        /// it paints, so the text x position changes at the next repaint.
        /// </summary>
        public int Alignment
        {
            set
            {
                this.format_alignment = value;
                this.updateFormatting();
            }
        }
        
        public int Spacing
        {
            set
            {
                this.format_spacing = value;
                this.updateFormatting();
            }
        }
        
        /// <summary>
        /// When the graphical text type is in use, the shift is doubled, so 2 becomes 4;
        /// renderButton subtracts it from button_height to get the text's y position.
        /// </summary>
        public int BaselineShift
        {
            set
            {
                if (GenericDrawableText.text_type == GenericDrawableText.TEXT_GRAPHICAL)
                    this.format_baseline_shift = value * 2;
                else
                    this.format_baseline_shift = value;
                this.updateFormatting();
            }
        }
        
        public int Margin
        {
            set
            {
                this.format_margin = value;
                this.updateFormatting();
            }
        }
        
        public int ButtonSpacing
        {
            set
            {
                this.format_button_spacing = value;
                this.updateFormatting();
            }
        }
        
        /// <summary>
        /// Colours and shows the background rectangle, or hides it when null; button images pick up
        /// the colour only when they are next painted.
        /// </summary>
        public MEATColor BackgroundColour
        {
            set
            {
                this.colour_background = value;
                if (value != null)
                {
                    this.rect_background.Color = colour_background;
                    this.sprite_background.show();
                }
                else
                {
                    this.sprite_background.hide();
                }
            }
        }
        
        public MEATColor BackgroundOutlineColour
        {
            set
            {
                this.colour_background_outline = value;
                if (value != null)
                {
                    this.rect_background_outline.Color = colour_background_outline;
                    this.sprite_background_outline.show();
                }
                else
                {
                    this.sprite_background_outline.hide();
                }
            }
        }
        
        /// <summary>
        /// Combines the horizontal alignment with the vertical centring flags and wraps text at
        /// button_width.
        /// </summary>
        private void  updateFormatting()
        {
            this.format_text = new ParagraphFormat(this.format_spacing, 0, this.format_alignment | Graphics.VVCENTER | Graphics.VCELL_OUTSIDE, this.button_width);
            this.updateBackground();
        }
        
        /// <summary>
        /// Does nothing until the background rectangle exists and the button scene has a clip,
        /// which first happens in addOption. Both rectangles follow the visible window plus the
        /// margin; the outline's x uses -button_width/2, which matches clip[0] because every
        /// SetClipShape call here uses that x.
        /// </summary>
        private void  updateBackground()
        {
            if (this.rect_background != null && this.scene_buttons.ClipShape != null)
            {
                MEATRectangle clip = this.scene_buttons.ClipShape;
                this.rect_background.setRect(clip[0] - this.format_margin, clip[1] - this.format_margin, clip[2] + this.format_margin * 2, clip[3] + this.format_margin * 2);
                int outlinesize = Math.Max((MenuMovie.GRID_SIZE / 12), 1);
                this.rect_background_outline.setRect(-(this.button_width / 2) - this.format_margin - outlinesize, clip[1] - this.format_margin - outlinesize, this.button_width + this.format_margin * 2 + outlinesize * 2, clip[3] + this.format_margin * 2 + outlinesize * 2);
            }
        }
        
        /// <summary>
        /// Needs at least one option, since it reads the selected sprite. The left and right arrows
        /// sit beside the selected button on its row, and the up and down arrows sit just outside
        /// the visible window.
        /// </summary>
        private void  updateArrowPositioning()
        {
            Sprite button = (Sprite)this.options_sprites.ElementAt(this.selected_option);
            this.arrow_left.Right = button.Left - this.format_arrow_margin;
            this.arrow_right.Left = button.Right + this.format_arrow_margin;
            this.arrows_horizontal.loc[1] = button.loc[1];
            this.arrow_up.Bottom = this.scene_buttons.ClipShape[1] - this.format_arrow_margin;
            this.arrow_down.Top = this.scene_buttons.ClipShape[1] + this.scene_buttons.ClipShape[3] + this.format_arrow_margin;
            if (MenuMovie.TOUCHSCREEN_SUPPORTED)
            {
                this.updateHotspots();
            }
        }
        
        /// <summary>
        /// Rebuilds four touch targets around the selected button. Left and right are one button
        /// width wide and as tall as the visible window. Up reaches from three button heights above
        /// the menu's origin to the top of the window, and down reaches from the bottom of the
        /// window for Movie.height minus that bottom.
        /// </summary>
        private void  updateHotspots()
        {
            if (scene_hotspots != null)
            {
                scene_hotspots.kill();
            }
            this.scene_hotspots = new Scene();
            Sprite button = (Sprite)this.options_sprites.ElementAt(this.selected_option);
            float top = this.scene_buttons.ClipShape[1];
            float bottom = this.scene_buttons.ClipShape[1] + this.scene_buttons.ClipShape[3];
            // left
            DrawableRect rect = new DrawableRect(button.Left - button.Bounds[2], top, button.Bounds[2], bottom - top);
            Sprite hotspot = new Sprite(new Actor(rect));
            hotspot.observer = this;
            hotspot.ID = ID_HOTSPOT_LEFT;
            scene_hotspots.addSprite(hotspot);
            // right
            rect = new DrawableRect(button.Right, top, button.Bounds[2], bottom - top);
            hotspot = new Sprite(new Actor(rect));
            hotspot.observer = this;
            hotspot.ID = ID_HOTSPOT_RIGHT;
            scene_hotspots.addSprite(hotspot);
            // up
            rect = new DrawableRect(button.Left, -button_height * 3, button.Right - button.Left, button_height * 3 + top);
            hotspot = new Sprite(new Actor(rect));
            hotspot.observer = this;
            hotspot.ID = ID_HOTSPOT_UP;
            scene_hotspots.addSprite(hotspot);
            // down
            rect = new DrawableRect(button.Left, bottom, button.Right - button.Left, Movie.height - bottom);
            hotspot = new Sprite(new Actor(rect));
            hotspot.observer = this;
            hotspot.ID = ID_HOTSPOT_DOWN;
            scene_hotspots.addSprite(hotspot);
            addSprite(scene_hotspots);
            scene_hotspots.hide();
        }
        
        /// <summary>
        /// Adds an option that cannot be adjusted and whose activation follows disappear_mode.
        /// </summary>
        public virtual void  addOption(System.String text, Actor icon, int id)
        {
            this.addOption(text, icon, id, false, true);
        }
        
        /// <summary>
        /// Adds a button at the bottom of the stack, then resets the selection to the first option
        /// and widens the clip window to the full stack. It ends in deactivate, which leaves the
        /// menu in MODE_SELECT with the option sprites observed.
        /// </summary>
        public virtual void  addOption(System.String text, Actor icon, int id, bool adjustable, bool remove)
        {
            if (icon == null)
            {
                icon = new Actor();
            }
            // A missing icon is replaced by an empty actor, so later index lookups in
            // options_icons never hit a gap.
            icon.freeze();
            // The shared pool grows only when no image exists yet at this index; an image made
            // earlier by another menu or by initOffscreenImages keeps the size it was made with.
            if (this.n_options >= options_images.Size())
            {
                options_images.AddElement(Movie.CreateImage(this.button_width, this.button_height, 0));
            }
            // Make a text object to draw on the new image.
            this.options_gtext.AddElement(new GenericDrawableText(this.font_text, this.format_text, text, null));
            Sprite option = new Sprite(new Actor((Image)options_images.ElementAt(this.n_options)));
            option.setFlag(FLAG_ADJUSTABLE, adjustable);
            option.setFlag(FLAG_REMOVE, remove);
            // Stacks by index; for example, the third option (index 2) with a pitch of 24 gets Top
            // 48.
            option.Top = n_options * (this.button_height + this.format_button_spacing);
            option.ID = (short)id;
            this.scene_buttons.addSprite(option);
            Sprite actor = new Sprite(icon);
            actor.Left = option.Left + format_margin;
            // Centres the icon vertically on the button; it stays hidden until renderButton shows
            // it for the selected option in MODE_SELECT.
            actor.loc[1] = option.Bounds[3] / 2.0f;
            actor.hide();
            this.scene_buttons.addSprite(actor);
            this.options_text.AddElement(text);
            this.options_icons.AddElement(actor);
            this.options_sprites.AddElement(option);
            // Painted before n_options is incremented, because the new option's index equals the
            // old count.
            this.renderButton(n_options);
            this.n_options += 1;
            // The count and height must be updated before the SelectedOption call below, since
            // that setter clamps against n_options and positions using height.
            this.height += this.button_height + this.format_button_spacing;
            this.SelectedOption = 0;
            this.scene_buttons.SetClipShape(-(this.button_width / 2), 0, this.button_width, this.height);
            this.updateArrowPositioning();
            this.updateBackground();
            deactivate();
        }
        
        /// <summary>
        /// Clears the shared pool and fills it with n blank images of the given size, for every
        /// instance; call it before adding options so that addOption reuses these images.
        /// </summary>
        public static void  initOffscreenImages(int n, int width, int height)
        {
            if (options_images != null)
            {
                options_images.RemoveAllElements();
            }
            else
            {
                options_images = new Vector();
            }
            while (options_images.Size() < n)
            {
                options_images.AddElement(Movie.CreateImage(width, height, 0));
            }
        }
        
        /// <summary>
        /// Shrinks the visible window to n buttons and n-1 gaps, centred on height/2; for example,
        /// 5 options with button_height 20 and spacing 4 give height 120, and n = 3 gives a window
        /// 68 tall starting at 26.
        /// </summary>
        public virtual void  limitVisibleOptions(int n)
        {
            int height = this.button_height * n + this.format_button_spacing * (n - 1);
            int top = this.height / 2 - height / 2;
            this.scene_buttons.SetClipShape(-(this.button_width / 2), top, this.button_width, height);
            this.updateArrowPositioning();
            this.updateBackground();
        }
        
        /// <summary>
        /// Repaints shared image n in this order: an optional background fill, the button frame,
        /// the icon (unless the selection shows it live), then the text. The button actor is a
        /// single shared actor, so its frame is set again for every button before it is drawn.
        /// </summary>
        private void  renderButton(int n)
        {
            Graphics g = ((Image)options_images.ElementAt(n)).Graphics;
            g.BeginRendering();
            GenericDrawableText option = (GenericDrawableText)this.options_gtext.ElementAt(n);
            Sprite icon = (Sprite)this.options_icons.ElementAt(n);
            Actor icon_actor = icon.Actor;
            if (this.colour_background != null)
            {
                g.SetColor(colour_background);
                g.FillRect(0, 0, this.button_width, this.button_height);
            }
            // Frame 1 marks the selected button, but only when the button actor has more than one
            // frame.
            if (n == this.selected_option && actor_button.Anim.Length > 1)
            {
                actor_button.Frame = 1;
            }
            else
            {
                actor_button.Frame = 0;
            }
            actor_button.draw(g, this.button_width / 2, this.button_height / 2);
            // The selected option in MODE_SELECT shows its icon as a live, thawed sprite; every
            // other option gets frame 0 of the icon painted into its image, and the sprite is
            // hidden and frozen.
            if (n == this.selected_option && this.mode == MODE_SELECT)
            {
                icon.show();
                icon_actor.thaw();
            }
            else
            {
                icon.hide();
                icon_actor.freeze();
                icon_actor.Frame = 0;
                // The icon sprite's x is relative to the button's centre, so button_width/2 is
                // added to convert it into image pixels.
                icon_actor.draw(g, icon.loc[0] + (this.button_width / 2), this.actor_button.Bounds[3] / 2.0f);
            }
            
            int x;
            // Picks the x anchor for the text; for example, width 96 and margin 4 give 4 for LEFT,
            // 92 for RIGHT and 48 for centred or any other value.
            switch (this.format_alignment)
            {
                case Graphics.LEFT:  // verbose
                    x = this.format_margin; break;
                
                case Graphics.RIGHT:  // verbose
                    x = this.button_width - this.format_margin; break;
                
                case Graphics.HCENTER:  // verbose
                    x = this.button_width / 2; break;

                default:
                    x = this.button_width / 2; break;
                
            }
            option.draw(g, x, this.button_height - this.format_baseline_shift);
            g.EndRendering();
        }
        
        /// <summary>
        /// Ignored outside MODE_SELECT. The key is mapped to a game action: UP moves by -1, DOWN by
        /// +1, and FIRE activates the selected option; any other action is ignored here.
        /// </summary>
        public override void  keyDown(int k)
        {
            if (this.mode != MODE_SELECT)
            {
                return ;
            }
            int action = Movie.movie.getGameAction(k);
            int scroll = 0;
            switch (action)
            {
                
                case Movie.UP:
                    scroll = - 1;
                    // Falls through with scroll already -1, so the check below leaves it negative.
                    goto case Movie.DOWN;
                case Movie.DOWN:
                    if (scroll == 0)
                        scroll = 1;
                    // With the cropped bit clear, the selection moves at once; with it set, the
                    // move is animated.
                    if ((this.scrollmode & SCROLLMODE_CROPPED) == 0)
                    {
                        this.changeSelectedOptionStatic(scroll);
                    }
                    else
                    {
                        this.changeSelectedOptionScrolling(scroll);
                    }
                    break;
                
                case Movie.FIRE:
                    this.optionActivated(this.selected_option);
                    break;
                
            }
        }
        
        /// <summary>
        /// Stops observing options, so taps and scroll callbacks are ignored, then makes the chosen
        /// button flash. It arms a timed event with id 0, which later arrives in timerEvent as the
        /// activation. The mode change comes before the repaint, so the icon is painted into the
        /// image instead of being shown live.
        /// </summary>
        private void  optionActivated(int selected_option)
        {
            this.watchOptions(false);
            this.arrows_vertical.hide();
            this.arrows_horizontal.hide();
            ((Sprite)this.options_icons.ElementAt(selected_option)).hide();
            ((Sprite)this.options_sprites.ElementAt(selected_option)).flash(1);
            ((Sprite)this.options_sprites.ElementAt(selected_option)).setTimedEvent(24, 0);
            ((Sprite)this.options_sprites.ElementAt(selected_option)).observer = this;
            this.mode = MODE_ACTIVATE;
            this.renderButton(selected_option);
        }
        
        /// <summary>
        /// Moves the selection by n with wrap-around, so with 3 options index 0 minus 1 gives 2. It
        /// repaints the old button, and deactivate paints the new one and rearms input.
        /// </summary>
        private void  changeSelectedOptionStatic(int n)
        {
            this.arrows_horizontal.hide();
            int oldselected = this.selected_option;
            this.selected_option += n;
            if (this.selected_option < 0)
            {
                this.selected_option = this.options_text.Size() - 1;
            }
            else if (this.selected_option >= this.options_text.Size())
            {
                this.selected_option = 0;
            }
            this.renderButton(oldselected);
            deactivate();
        }
        
        /// <summary>
        /// Animates a move by n with wrap-around: the old button is first painted unselected by
        /// setting the selection to -1 for a moment, then the newly selected sprite moves one pitch
        /// toward the old selection's place. For example, with pitch 24 a move down starts the new
        /// option at 60 with a negative speed and a target of 36.
        /// </summary>
        private void  changeSelectedOptionScrolling(int n)
        {
            this.arrows_horizontal.hide();
            this.arrows_vertical.hide();
            int oldselected = this.selected_option;
            this.selected_option = -1;
            this.renderButton(oldselected);
            this.selected_option = oldselected + n;
            if (this.selected_option < 0)
            {
                this.selected_option = this.options_text.Size() - 1;
            }
            else if (this.selected_option >= this.options_text.Size())
            {
                this.selected_option = 0;
            }
            this.watchOptions(false);
            // Start the scrolling motion...
            Sprite option = (Sprite)this.options_sprites.ElementAt(this.selected_option);
            // The motion goes on the option sprite, not on the menu; the option's observer is this
            // menu, so update(Sprite) can reflow the others around it on each step.
            LegacyMotion motion = new Bounce(option, Directions.Vertical);
            this.scroll_speed = SCROLL_SPEED_INIT;
            motion.setProperty(LegacyMotion.SPEED, - n * this.scroll_speed);
            motion.setProperty(LegacyMotion.EXPIRE_LOC_MODE, LegacyMotion.EXPIRE_LOC_MODE_LIMIT);
            motion.setProperty(Motion.P_HV, LegacyMotion.HV_HORIZONTAL);
            // Moving up (n < 0) gives a positive speed that expires at EXPIRE_LOC; moving down
            // gives a negative speed that expires at EXPIRE_LOC_NEG.
            if (n < 0)
            {
                this.scroll_target = option.loc[1] + this.format_button_spacing + this.button_height;
                motion.setProperty(LegacyMotion.EXPIRE_LOC, this.scroll_target);
            }
            else
            {
                this.scroll_target = option.loc[1] - this.format_button_spacing - this.button_height;
                motion.setProperty(LegacyMotion.EXPIRE_LOC_NEG, this.scroll_target);
            }
            option.VMotion = motion;
            option.observer = this;
            this.mode = MODE_SCROLL;
        }
        
        // ** Changing options after they've been added ***
        public void  changeOptionByID(int id, Actor actor, System.String text)
        {
            // The first option whose ID matches is changed; an unknown ID changes nothing.
            Enumeration options = this.options_sprites.Elements();
            int i = 0;
            while (options.HasMoreElements())
            {
                Sprite sprite = (Sprite)options.NextElement();
                if (sprite.ID == id)
                {
                    this.changeOptionByIndex(i, actor, text);
                    return ;
                }
                i++;
            }
        }
        
        /// <summary>
        /// Replaces the text, swaps the icon actor only when one is given, and repaints just this
        /// button; the layout and the selection stay as they are.
        /// </summary>
        public void  changeOptionByIndex(int index, Actor actor, System.String text)
        {
            ((GenericDrawableText)this.options_gtext.ElementAt(index)).Text = text;
            if (actor != null)
            {
                ((Sprite)this.options_icons.ElementAt(index)).Actor = actor;
            }
            this.renderButton(index);
        }
        
        // ** Removing options **
        private void  removeOptions()
        {
            // Kills every option and icon sprite, empties the four parallel lists and zeroes the
            // count and height; the shared image pool and selected_option are left alone.
            Enumeration option_sprites = this.options_sprites.Elements();
            while (option_sprites.HasMoreElements())
            {
                ((Sprite)option_sprites.NextElement()).kill();
            }
            Enumeration option_icons = this.options_icons.Elements();
            while (option_icons.HasMoreElements())
            {
                ((Sprite)option_icons.NextElement()).kill();
            }
            this.options_text.RemoveAllElements();
            this.options_icons.RemoveAllElements();
            this.options_gtext.RemoveAllElements();
            this.options_sprites.RemoveAllElements();
            arrows_horizontal.hide();
            arrows_vertical.hide();
            this.n_options = 0;
            this.height = 0;
        }
        
        /// <summary>
        /// Options are removed before the base kill runs.
        /// </summary>
        public override void  kill()
        {
            this.removeOptions();
            base.kill();
        }
        
        /// <summary>
        /// Removes the options just as kill does, but this method does not call the base kill.
        /// </summary>
        public override void  clear()
        {
            this.removeOptions();
            // Drops the shared pool for every instance; addOption and initOffscreenImages refill it.
            options_images = new Vector();
        }
        
        /// <summary>
        /// After the normal draw, finds the first option whose Top is above 0, which happens while
        /// a scroll wraps the ring. It draws that option again, height pixels lower and clipped to
        /// the visible window, so the stack looks continuous; then it restores the previous clip.
        /// </summary>
        public override bool drawToScreen(float fh, float fv, Graphics g)
        {
            bool result = base.drawToScreen(fh, fv, g);
            int h, v;
            h = Movie.Round(fh);
            v = Movie.Round(fv);
            // Clipping if needed...
            Enumeration options = this.options_sprites.Elements();
            while (options.HasMoreElements())
            {
                Sprite sprite = (Sprite)options.NextElement();
                if (sprite.Top < 0)
                {
                    
                    // Saves the clip in force before narrowing it, so the final SetClip can
                    // restore it.
                    cached_clip.CopyFrom(Movie.current_clip);
                    
                    MEATRectangle scene_clip = this.scene_buttons.ClipShape;
                    // The window is in button-scene coordinates, so the draw offset and the
                    // scene's loc are added to get screen pixels.
                    g.SetClip(Movie.Round(scene_clip[0] + h + this.scene_buttons.loc[0]), Movie.Round(scene_clip[1] + v + this.scene_buttons.loc[1]), scene_clip.IntWidth, scene_clip.IntHeight);
                    sprite.draw(h, v + this.height, g);
                    
                    g.SetClip(cached_clip.IntX, cached_clip.IntY, cached_clip.IntWidth, cached_clip.IntHeight);
                    // Stops after the first option above the top; any others in that state are not
                    // drawn a second time.
                    break;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Needs at least one option and a selection that is in range; it returns the sprite's
        /// short ID widened to int.
        /// </summary>
        public int SelectedOptionID
        {
            get
            {
                return ((Sprite)this.options_sprites.ElementAt(this.selected_option)).ID;
            }
        }
        
        /// <summary>
        /// Returns the index of the first option with a matching ID, or -1 when there is none; the
        /// pointer handlers rely on the -1.
        /// </summary>
        public int getOptionIndex(int id)
        {
            Enumeration options = this.options_sprites.Elements();
            int index = 0;
            while (options.HasMoreElements())
            {
                Sprite sprite = (Sprite)options.NextElement();
                if (sprite.ID == id)
                {
                    return index;
                }
                index++;
            }
            return - 1;
        }
        
        /// <summary>
        /// Passes this menu as the sprite and the option's ID as the event id.
        /// </summary>
        private void  activateOption(int id)
        {
            this.parent.timerEvent(this, id);
        }
        
        /// <summary>
        /// Stops every option's flashing, shows and flashes the vertical arrows, and adds the
        /// horizontal arrows only for an adjustable selection. When the selection is not
        /// adjustable, the horizontal arrows keep their current state, so callers that move the
        /// selection hide them first. Needs at least one option.
        /// </summary>
        public void  deactivate()
        {
            Enumeration options = this.options_sprites.Elements();
            Sprite option;
            while (options.HasMoreElements())
            {
                option = (Sprite)options.NextElement();
                option.flash(0);
            }
            option = (Sprite)this.options_sprites.ElementAt(this.selected_option);
            this.arrows_vertical.show();
            this.arrows_vertical.flash(ScrollingMenu.FLASH_FREQ);
            if (option.getFlag(FLAG_ADJUSTABLE))
            {
                this.updateArrowPositioning();
                this.arrows_horizontal.show();
                this.arrows_horizontal.flash(ScrollingMenu.FLASH_FREQ);
            }
            // The mode is set before the repaint so that renderButton shows the selected icon
            // live.
            this.mode = MODE_SELECT;
            this.renderButton(this.selected_option);
            this.watchOptions(true);
        }
        
        /// <summary>
        /// Attaching or detaching the menu as observer of every option turns option callbacks and
        /// taps on or off together.
        /// </summary>
        private void  watchOptions(bool on)
        {
            Enumeration options = this.options_sprites.Elements();
            while (options.HasMoreElements())
            {
                Sprite sprite = (Sprite)options.NextElement();
                if (on)
                {
                    sprite.observer = this;
                }
                else
                {
                    sprite.observer = null;
                }
            }
        }
        
        /// <summary>
        /// Adds one increment and caps at POPUP_SPEED_MAX; for example, with GRID_SIZE 36 the speed
        /// goes 9, 11, 13 and so on up to 72.
        /// </summary>
        private void  increasePopupSpeed()
        {
            this.popup_speed += this.POPUP_SPEED_INC;
            if (this.popup_speed > this.POPUP_SPEED_MAX)
            {
                this.popup_speed = this.POPUP_SPEED_MAX;
            }
            this.setPopupSpeed();
        }
        
        /// <summary>
        /// Subtracts one increment but never goes below POPUP_SPEED_INIT.
        /// </summary>
        private void  decreasePopupSpeed()
        {
            this.popup_speed -= this.POPUP_SPEED_INC;
            if (this.popup_speed < this.POPUP_SPEED_INIT)
            {
                this.popup_speed = this.POPUP_SPEED_INIT;
            }
            this.setPopupSpeed();
        }
        
        /// <summary>
        /// Applies the new magnitude while keeping the direction of the current SPEED; a SPEED of 0
        /// counts as non-positive, so the result is negative.
        /// </summary>
        private void  setPopupSpeed()
        {
            if (((LegacyMotion)(this.HMotion)).getProperty(LegacyMotion.SPEED) > 0)
            {
                ((LegacyMotion)(this.HMotion)).setProperty(LegacyMotion.SPEED, this.popup_speed);
            }
            else
            {
                ((LegacyMotion)(this.HMotion)).setProperty(LegacyMotion.SPEED, - this.popup_speed);
            }
        }
        
        /// <summary>
        /// Adds one increment to the scroll step and applies it through ScrollSpeed, which picks
        /// the sign.
        /// </summary>
        private void  increaseScrollSpeed(Sprite sprite)
        {
            this.scroll_speed += this.SCROLL_SPEED_INC;
            this.ScrollSpeed = (sprite);
        }
        
        /// <summary>
        /// Subtracts one increment, not going below SCROLL_SPEED_INIT, and applies it.
        /// </summary>
        private void  decreaseScrollSpeed(Sprite sprite)
        {
            this.scroll_speed -= this.SCROLL_SPEED_INC;
            if (this.scroll_speed < this.SCROLL_SPEED_INIT)
            {
                this.scroll_speed = this.SCROLL_SPEED_INIT;
            }
            this.ScrollSpeed = (sprite);
        }
        
        /// <summary>
        /// The sign comes from which side of the target the sprite is on: a sprite above the target
        /// (smaller y) moves down at +scroll_speed, otherwise it moves at -scroll_speed. For
        /// example, with loc 50 and target 36 the speed is negative.
        /// </summary>
        private Sprite ScrollSpeed
        {
            set
            {
                if (value.loc[1] < this.scroll_target)
                {
                    ((LegacyMotion)(value.VMotion)).setProperty(LegacyMotion.SPEED, this.scroll_speed);
                }
                else
                {
                    ((LegacyMotion)(value.VMotion)).setProperty(LegacyMotion.SPEED, - this.scroll_speed);
                }
            }
        }
        
        /// <summary>
        /// Callbacks required by the observer interface; this menu does nothing on them.
        /// </summary>
        public virtual void  spriteDied(Sprite sprite)
        {
        }
        
        public virtual void  spriteChangedActor(Sprite sprite, Actor actor)
        {
        }
        
        public virtual void  addToWorld(Sprite sprite, System.Object world)
        {
        }
        
        /// <summary>
        /// Per-frame poll that turns held hotspots and held swipes into repeated keys while in
        /// MODE_SELECT, checked in the order up, down, left, right. Up and down go through this
        /// menu's keyDown, left and right go to the parent; after an up, down or left repeat, the
        /// method returns at once.
        /// </summary>
        public override bool update()
        {
            if (this.mode == MODE_SELECT)
            {
                if (this.hotspot_up_held || this.swipeheld_up)
                {
                    if (this.autorepeat())
                    {
                        this.keyDown(Movie.UP);
                        return true;
                    }
                }
                if (this.hotspot_down_held || this.swipeheld_down)
                {
                    if (this.autorepeat())
                    {
                        this.keyDown(Movie.DOWN);
                        return true;
                    }
                }
                if (this.hotspot_left_held || this.swipeheld_left)
                {
                    if (this.autorepeat())
                    {
                        ((MenuMovie)(this.parent)).keyDown(Movie.LEFT);
                        return true;
                    }
                }
                if (this.hotspot_right_held || this.swipeheld_right)
                {
                    if (this.autorepeat())
                    {
                        ((MenuMovie)(this.parent)).keyDown(Movie.RIGHT);
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Per-step callback from observed sprites; hotspot sprites are ignored. A popdown speeds
        /// up on every step. A popup speeds up until it passes halfway and slows down after, and a
        /// scroll does the same around half a pitch from its target.
        /// </summary>
        public virtual bool update(Sprite sprite)
        {
            switch (sprite.ID)
            {
                
                case ID_HOTSPOT_LEFT:
                case ID_HOTSPOT_RIGHT:
                case ID_HOTSPOT_UP:
                case ID_HOTSPOT_DOWN:
                    break;
                
                default: 
                    switch (this.mode)
                    {
                        
                        case MODE_POPDOWN: 
                            this.increasePopupSpeed();
                            break;
                        
                        case MODE_POPUP: 
                            {
                                float sprite_loc;
                                switch (this.sticky_edge)
                                {
                                    
                                    case EDGE_LEFT: 
                                    case EDGE_RIGHT: 
                                        sprite_loc = loc[0];
                                        break;
                                    
                                    default: 
                                        sprite_loc = loc[1];
                                        break;
                                    
                                }
                                // Compares the distance left with half the full distance; for
                                // example, from 480 to 300 the halfway distance is 90, so at 400
                                // (100 left) the slide speeds up and at 350 (50 left) it slows
                                // down.
                                if (Math.Abs(sprite_loc - this.sticky_location) > Math.Abs((this.sticky_start - this.sticky_location)) / 2.0f)
                                {
                                    this.increasePopupSpeed();
                                }
                                else
                                {
                                    this.decreasePopupSpeed();
                                }
                                break;
                            }
                        
                        case MODE_SCROLL: 
                            // Reflows all the buttons around the moving sprite on every step, so
                            // the other options follow it.
                            this.positionButtons(sprite.loc[1]);
                            // Half a pitch uses integer division; for example, button_height 21
                            // and spacing 4 give 12.
                            if (Math.Abs(sprite.loc[1] - this.scroll_target) > ((this.button_height + this.format_button_spacing) / 2))
                            {
                                this.increaseScrollSpeed(sprite);
                            }
                            else
                            {
                                this.decreaseScrollSpeed(sprite);
                            }
                            break;
                        
                    }
                    break;

            }
            return true;
        }
        
        /// <summary>
        /// Returns true for every sprite.
        /// </summary>
        public virtual bool doCollisionDetection(Sprite sprite)
        {
            return true;
        }
        
        /// <summary>
        /// Called when an observed motion finishes. After a popdown, the menu limits its motion,
        /// reports the saved ID, stops observing itself and returns false. After a popup, the menu
        /// goes back to selection. After a scroll, the sprite is set exactly to the limit for its
        /// direction, the others are reflowed around it, and selection resumes.
        /// </summary>
        public virtual bool motionEvent(Sprite sprite, Motion m, Actions action)
        {
            switch (this.mode)
            {
                
                case MODE_POPDOWN: 
                    ((Bounce)(sprite.HMotion)).limit();
                    this.activateOption(this.activated_option);
                    this.observer = null;
                    return false;
                
                case MODE_POPUP: 
                    this.deactivate();
                    this.observer = null;
                    break;
                
                case MODE_SCROLL: 
                    {
                        LegacyMotion mo = (LegacyMotion)(sprite.VMotion);
                        // A positive speed was moving toward EXPIRE_LOC and a negative one toward
                        // EXPIRE_LOC_NEG, so the sprite is set to the limit on the side it was
                        // moving toward.
                        if (mo.getProperty(LegacyMotion.SPEED) > 0)
                        {
                            sprite.loc[1] = mo.getProperty(LegacyMotion.EXPIRE_LOC);
                        }
                        else
                        {
                            sprite.loc[1] = mo.getProperty(LegacyMotion.EXPIRE_LOC_NEG);
                        }
                        this.positionButtons(sprite.loc[1]);
                        sprite.observer = null;
                        this.deactivate();
                        break;
                    }
                
            }  
            return true;
        }
        
        // An option has been selected, deactivate afterwards.
        public virtual void  timerEvent(Sprite sprite, int id)
        {
            // Id 0 is the timed event armed by optionActivated. An option without FLAG_REMOVE is
            // reported and the menu goes back to selection. With FLAG_REMOVE, basic mode only
            // reports the ID, which leaves the menu in MODE_ACTIVATE; popdown mode stops the
            // flashing, saves the ID and starts the slide, and the report comes when the slide
            // ends.
            switch (id)
            {
                
                case 0: 
                    if (!sprite.getFlag(FLAG_REMOVE))
                    {
                        sprite.observer = null;
                        this.activateOption(sprite.ID);
                        this.deactivate();
                        break;
                    }
                    else
                        switch (this.disappear_mode)
                        {

                            case DISAPPEARMODE_BASIC:
                                activateOption(sprite.ID);
                                break;

                            case DISAPPEARMODE_POPDOWN:
                                sprite.flash(0);
                                this.activated_option = sprite.ID;
                                this.popdown();
                                break;

                        }
                    sprite.observer = null;
                    break;
                
                // Sent by the parent to bring the menu back to selection, for example after a
                // basic removal has left it in MODE_ACTIVATE.
                case MenuMovie.ID_OPTIONS_DEACTIVATE:
                    
                    this.deactivate();
                    break;
                
            }
        }
        
        public override bool pointerEvent(PointerEvent pe, int event_type, int x, int y)
        {
            
            // A release clears the swipe holds; a press or drag end clears them and also allows a
            // new swipe.
            if (event_type == PointerEvent.RELEASED)
            {
                this.CancelSwipesHeld();
            }
            else if ((event_type == PointerEvent.PRESSED) || (event_type == POINTER_DRAG_END))
            {
                this.swiped = false;
                this.CancelSwipesHeld();
            }
            // obtain logical x & y coordinates, compare them to our "clip rect."
            if (base.pointerEvent(pe, event_type, x, y))
            {
                // The pointer position relative to the menu is stored whether or not a child
                // handled the event; checkForSwipe measures drags from this point.
                this.last_pointer_action[0] = x - loc[0];
                this.last_pointer_action[1] = y - loc[1];
                return true;
            }
            // use the clip rect to figure out where the user pressed
            // note that we attempt to dispatch to the above sprites first, just
            // in case we have interactive modifier controls in the menu...
            this.last_pointer_action[0] = x - loc[0];
            this.last_pointer_action[1] = y - loc[1];
            // Events that no child handled are still consumed when they fall inside the background
            // rectangle, which is in menu coordinates.
            if (rect_background.Rect.ContainsPoint(x - loc[0], y - loc[1]))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Clears only the swipe holds; the hotspot held flags are cleared by their own release or
        /// drag-end handling.
        /// </summary>
        public void  CancelSwipesHeld()
        {
            this.swipeheld_left = false;
            this.swipeheld_right = false;
            this.swipeheld_up = false;
            this.swipeheld_down = false;
        }
        
        // treat the screen as formed up of four hotspots, original physical
        // keys -- up, left, down, right. the system will trigger the same behaviors
        // for these "hotspots."
        public virtual bool pointerEvent(Sprite sprite, PointerEvent pe, int event_type, int x, int y)
        {
            // we don't want sprites to press these.
            if (!MenuMovie.TOUCHSCREEN_SUPPORTED)
            {
                return false;
            }
            // Per-sprite touch handling: drags may become swipes; a drag end or release lets go of
            // a held hotspot; and an option is tapped when the press and the release land on the
            // same option with no swipe between. A press outside MODE_SELECT is refused.
            switch (event_type)
            {
                
                case PointerEvent.DRAGGED: 
                    
                    checkForSwipe(x, y);
                    break;
                
                // process this one last, to not interfere with a possible
                // drag-based (arrows) dispatch -- the dragged key must still be
                // down when it winds up back here. WIERD!
                case POINTER_DRAG_END: 
                    // A drag that ends as a swipe is handled as that swipe; otherwise the drag end
                    // counts as letting go of the hotspot under it.
                    if (checkForSwipe(x, y))
                    {
                        return true;
                    }
                    switch (sprite.ID)
                    {
                        
                        case ID_HOTSPOT_LEFT: 
                            this.hotspot_left_held = false;
                            return true;
                        
                        case ID_HOTSPOT_RIGHT: 
                            this.hotspot_right_held = false;
                            return true;
                        
                        case ID_HOTSPOT_UP: 
                            this.hotspot_up_held = false;
                            return true;
                        
                        case ID_HOTSPOT_DOWN: 
                            this.hotspot_down_held = false;
                            return true;
                        
                    }
                    break;
                
                case PointerEvent.RELEASED: 
                    this.CancelSwipesHeld();
                    switch (sprite.ID)
                    {
                        
                        case ID_HOTSPOT_LEFT: 
                            this.hotspot_left_held = false;
                            return true;
                        
                        case ID_HOTSPOT_RIGHT: 
                            this.hotspot_right_held = false;
                            return true;
                        
                        case ID_HOTSPOT_UP: 
                            this.hotspot_up_held = false;
                            return true;
                        
                        case ID_HOTSPOT_DOWN: 
                            this.hotspot_down_held = false;
                            return true;
                        
                        default: 
                            // A swipe already moved the selection during this gesture, so the
                            // release must not also activate an option.
                            if (this.swiped)
                            {
                                return true;
                            }
                            // we can't determine which option there was by the caller,
                            // since the button has been released. if it was an option,
                            // we simulate a mousedown on it. otherwise, do nothing.
                            int option_index = this.getOptionIndex(sprite.ID);
                            // Activates only when the release lands on the option that was
                            // pressed; a press that missed every option stored -1 and never
                            // matches.
                            if (this.pointer_down_index == option_index && option_index != - 1)
                            {
                                this.optionActivated(option_index);
                                return true;
                            }
                            break;
                        
                    }
                    break;
                
                case PointerEvent.PRESSED: 
                    this.CancelSwipesHeld();
                    if (this.mode != MODE_SELECT)
                    {
                        return false;
                    }
                    // Autorepeat timing restarts at each press; resetting last_autorepeat to 0
                    // means the first repeat waits the longer delay.
                    this.last_pointer_down = DateTimeHelperClass.CurrentUnixTimeMillis();
                    this.last_autorepeat = 0;
                    // A hotspot press sends its key once straight away and marks the hotspot held,
                    // so update sends repeats after that.
                    switch (sprite.ID)
                    {
                        
                        // these keystrokes should be received periodically.
                        case ID_HOTSPOT_LEFT: 
                            ((MenuMovie)(this.parent)).keyDown(Movie.LEFT);
                            this.hotspot_left_held = true;
                            return true;

                        case ID_HOTSPOT_RIGHT: 
                            ((MenuMovie)(this.parent)).keyDown(Movie.RIGHT);
                            this.hotspot_right_held = true;
                            return true;

                        case ID_HOTSPOT_UP: 
                            this.keyDown(Movie.UP);
                            this.hotspot_up_held = true;
                            return true;

                        case ID_HOTSPOT_DOWN: 
                            this.keyDown(Movie.DOWN);
                            this.hotspot_down_held = true;
                            return true;

                    }
                    
                    // A press on an option only records its index; the activation happens on
                    // release. Presses that hit no option return false.
                    int n = this.getOptionIndex(sprite.ID);
                    this.pointer_down_index = n;
                    if (n != - 1)
                    {
                        return true;
                    }
                    break;
                
            }
            return false;
        }
        
        /// <summary>
        /// Turns a drag into one key press plus a held direction, at most once per gesture; nothing
        /// happens when the static bit is set or outside MODE_SELECT. The vertical test runs first,
        /// so a diagonal drag past both thresholds counts as up or down.
        /// </summary>
        private bool checkForSwipe(int x, int y)
        {
            // if we're in non-scrolling mode, the the xy where the user touches
            // determines the option activated. otherwise, scrolling buttons are
            // backed with hotspot up/down buttons, and we simulate a press.
            
            // this is very rude. technically, there's no guarantee what the arrow
            // keys actually map to, or that they even exist... but it makes stuff
            // work. the alternative is to have a hotspot system that has an
            // observer to call for these events and explores the return value for
            // deciding which options to press, but this seems like a silly way
            // out.
            if (this.swiped)
            {
                return false;
            }
            if ((this.scrollmode & SCROLLMODE_STATIC) > 0)
            {
                return false;
            }
            if (this.mode == MODE_SELECT)
            {
                float dx = (x - last_pointer_action[0]);
                float dy = (y - last_pointer_action[1]);
                
                // The threshold is half a grid cell, using integer division; for example, with
                // GRID_SIZE 36, a dy of 25 passes and a dy of 15 does not.
                if (Math.Abs(dy) > (MenuMovie.GRID_SIZE / 2)) // potentially vertical
                {
                    if (dy > 0) // up (swiped up, but      <-on the graphical screen-> actually up and away from user)
                    {
                        this.keyDown(Movie.UP);
                        this.swipeheld_up = true;
                    }
                    else
                    {
                        this.keyDown(Movie.DOWN);
                        this.swipeheld_down = true;
                    }
                    // Setting swiped blocks more swipes until the next press or drag end, and
                    // stops the release from activating an option.
                    this.swiped = true;
                    return true;
                }
                else if (Math.Abs(dx) > (MenuMovie.GRID_SIZE / 2)) // potentially horizontal
                {
                    if (dx > 0) // right
                    {
                        ((MenuMovie)(this.parent)).keyDown(Movie.RIGHT);
                        this.swipeheld_right = true;
                    }
                    else
                    {
                        ((MenuMovie)(this.parent)).keyDown(Movie.LEFT);
                        this.swipeheld_left = true;
                    }
                    this.swiped = true;
                    return true;
                }
            }
            return false;
        }
        
        // supposedly, keyRepeated() is supported only by the Siemens mobile phone
        // series... other phones will use keyDown() repeatedly, without auto
        // timing. i've been told this is wrong, but in all the phones i've used,
        // this is the behavior that i was able to observe. for this reason, we
        // measure the amount of time elapsed since yhe last autorepeat or the
        // first pointerdown, and return when enough time has elapsed.
        public virtual bool autorepeat()
        {
            // Returns true once AUTOREPEAT_DELAY has passed since the press, then every
            // AUTOREPEATS milliseconds after the last true result. For example, after a press at
            // 1000 it returns false at 1200, true at 1250, and then true again from 1350.
            long time = DateTimeHelperClass.CurrentUnixTimeMillis();
            if ((this.last_autorepeat == 0) && ((time - this.last_pointer_down) >= AUTOREPEAT_DELAY))
            {
                this.last_autorepeat = time;
                return true;
            }
            else if ((this.last_autorepeat > 0) && ((time - this.last_autorepeat) >= AUTOREPEATS))
            {
                this.last_autorepeat = time;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
