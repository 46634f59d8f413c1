/*
 * Draws an integer as a row of frames from one Actor, where the frame index equals the digit
 * value, optionally followed by an ordinal suffix frame from a second actor. Display keeps the raw
 * amount and derives number, wrapped or clamped to fit numDigits. drawToScreen walks powers of ten
 * from the leftmost place down. The bounds rectangle is cached: setters that change width or
 * layout null it, and the Bounds getter rebuilds it from digit count, spacing and alignment.
 */
using com.alremex.meat;
namespace com.alremex.meat.gameutil {
	public class Digits:Sprite{
		internal int numDigits;
		internal int max;
		internal int number;
		internal float digitWidth;
		internal int spacing;
		internal MEATRectangle bounds;

		private int amount;
		private int alignment;
		private Actor actor_superscript;
		private Sprite sprite_superscript;

		public const int LONG = 0;
		public const int SHORT = 1;
		public const int WRAP = 2;
		public const int STOP = 3;
		private int displayMode;

		public const int ST = 0;
		public const int ND = 1;
		public const int RD = 2;
		public const int TH = 3;

		// Alignments about the location, the same values as the paragraph HALIGN_* values.
		public const int NONE = 0;
		public const int RIGHT = 1;
		public const int CENTRE = 2;

		public Digits(int numDigits, Actor a):this(0,0, numDigits, a) {
		}

		public Digits(int x, int y, int numDigits, Actor a):base(x, y) {
			// The Actor setter runs while numDigits is still 0, so width and max are set again
			// below.
			Actor = a;
			Actor.freeze();
			// For example, 3 digits gives max 1000, so values 0 to 999 fit.
			max = (int)System.Math.Pow(10.0,numDigits);
			this.numDigits = numDigits;
			number = 0;
			Actor.calculateCollisionBounds();
			digitWidth = Actor.Bounds[2]; //store the current width
			if(bounds == null) bounds = new MEATRectangle();
			bounds[2] = digitWidth*numDigits;
			bounds[3] = Actor.Bounds[3];
			setFlag(UPDATE,false);
		}

		private int countMode = WRAP;
		/// <summary>
		/// Resets to zero-padded display, wrapping count and no alignment.
		/// </summary>
		public override void initialise() {
			base.initialise();
			displayMode = LONG;
			countMode = WRAP;
			alignment = NONE;
		}

		/// <summary>
		/// Changing the digit count also changes max, so a number already stored is not re-wrapped
		/// until Display is set again.
		/// </summary>
		public virtual int Cols {
			set {
				numDigits = value;
				max = (int)System.Math.Pow(10.0,numDigits);
				Bounds[2] = digitWidth*numDigits;
			}
		}

		public override Actor Actor {
			// Digit width comes from the new actor's frame bounds, and Spacing is reapplied to add
			// the gap back.
			set {
				base.Actor = value;
				value.calculateCollisionBounds();
				digitWidth = value.Bounds[2];
				MEATRectangle bounds = Bounds;
				this.bounds[2] = digitWidth*numDigits;
				this.bounds[3] = value.Bounds[3];
				Spacing = spacing;
			}
		}

		public virtual Actor Superscript {
			set {
				if(value==null) return;
				actor_superscript = value;
				this.sprite_superscript = new Sprite(actor_superscript);
				sprite_superscript.Top = Top;
				// The suffix width is added after the digits.
				Bounds[2] = digitWidth*numDigits+value.Bounds[2];
			}
		}

		public virtual int Display { //This can handle things past the number of allowed digits - wraps around
			get {
				return amount;
			}
			set {
				amount = value;
				// With 3 digits, 1234 becomes 234 under WRAP and 999 under STOP. Display still
				// returns 1234.
				if(countMode==WRAP) number = amount%max;
				else {
					number = amount;
					if(number >= max) {
						number = max-1;
					}
				}
				// Negative amounts always show as 0, including a negative remainder under WRAP.
				if(number<0) number = 0;
				bounds = null;
			}
		}

		/// <summary>
		/// Each digit advances by its frame width plus spacing. For example, width 8 and spacing 2
		/// step 10 per digit.
		/// </summary>
		public virtual int Spacing {
			set {
				bounds = null;
				spacing = value;
				digitWidth = Actor.Bounds[2]; //store the current width
				digitWidth += value;
				Superscript = actor_superscript;
			}
		}

		public override bool drawToScreen(float h, float v, Graphics g) {
			float x = h; //The drawing offset
			// m starts at the leftmost place, for example 100 for 3 digits.
			int m = max/10;
			int numberC = number;
			int digitnum = 0;
			int partnum = 0;
			Actor a = Actor;
			// CENTRE and RIGHT shift the start left by half or all of the bounds width.
			if(alignment == CENTRE) {
				x -= Bounds[2]/2f;
				if(actor_superscript == null) x+= Actor.Bounds[2]/2f;
			} else if(alignment == RIGHT) {
				x -= Bounds[2];
				if(actor_superscript == null) x+= Actor.Bounds[2]/2f;
			}
			for(;m>=1;m/=10) {
				digitnum = (numberC/m); //Gets the digit for this (in a string iterate L-R)
				partnum = digitnum*m; //partnum contains the number for this (in a string iterate L-R)
				numberC -= partnum; //subtract digit
				// LONG draws every place. SHORT skips leading zeros but keeps inner ones: 42 draws
				// as "42", while 102 still draws its 0 because 102 ≥ 100.
				if(displayMode == LONG || m == 1 || number >= m*10 || digitnum>0) {
					a.Frame = digitnum;
					a.draw(g,x,v);
					x += digitWidth;
				}
			}
			if(actor_superscript != null) {
				sprite_superscript.Top = Top;
				// After the loop digitnum is the last digit, choosing the st, nd, rd or th frame;
				// 11 to 13 get th.
				switch(number%100/10 == 1 ? 0 : digitnum){
					case 1: actor_superscript.Frame = 0; break;
					case 2: actor_superscript.Frame = 1; break;
					case 3: actor_superscript.Frame = 2; break;
					default: actor_superscript.Frame = 3; break;
				}
				// The suffix is raised by half the height difference between a digit and the
				// suffix.
				actor_superscript.draw(g,x,v-(a.Bounds[3]-actor_superscript.Bounds[3])/2f);
			}
			return true;
		}

		public virtual int DisplayMode { //LONG( exact amount 00004), SHORT(as few digits as possible 4)
			set {
				displayMode = value;
				bounds = null;
			}
		}

		/// <summary>
		/// Only later Display writes use the new mode, so the current number is not re-clamped.
		/// </summary>
		public virtual int CountMode { //WRAP( amount%max ) or STOP(no more than max-1)
			set {
				countMode = value;
			}
		}

		public override MEATRectangle Bounds {
			get {
				// A cached rectangle only has its position refreshed from loc, because alignment
				// and location may change without a rebuild.
				if(bounds != null) {
					switch(alignment) {
						case CENTRE:
							bounds[0] = loc[0]-bounds[2]/2f;
							break;
						case RIGHT:
							bounds[0] = loc[0]-bounds[2];
							break;
						default:
							bounds[0] = loc[0]+Actor.Bounds[0];
							break;
					}
					bounds[1] = loc[1]+Actor.Bounds[1];
					return bounds;
				}
				bounds = new MEATRectangle();
				bounds[0] = loc[0]+Actor.Bounds[0];
				bounds[1] = loc[1]+Actor.Bounds[1];
				int i = numDigits;
				// SHORT counts the digits of number, with 0 counting as one digit. For example, 42
				// gives 2.
				if(displayMode == SHORT) {
					int num = 1;
					int n = number;
					while(n >= 10) {
						n /= 10;
						num++;
					}
					i = num;
				}
				// The trailing spacing is excluded. For example, 3 digits at width 8 with spacing
				// 2 give 3*10-2 = 28.
				bounds[2] = i*digitWidth-spacing;
				bounds[3] = Actor.Bounds[3];
				int align = alignment;
				if(align == CENTRE) {
					bounds[0] = loc[0]-bounds[2]/2f;
				} else if(align == RIGHT) {
					bounds[0] = loc[0]-bounds[2];
				}
				return bounds;
			}
		}

		public virtual int Alignment {
			set {
				alignment = value;
				bounds = null;
			}
		}
	};
}
