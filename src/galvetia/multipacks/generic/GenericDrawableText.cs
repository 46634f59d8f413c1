/*
 * Text drawable that forwards drawing, bounds, text and colour to an inner peer object, chosen by
 * the static text_type at construction. Each forwarding member tries the system-text peer first
 * and otherwise uses the graphical one. toImage renders the text once into a fresh image sized to
 * its bounds, which its own comment ties to scene.drawToBack.
 */
using System;

using com.alremex.meat;
using com.alremex.meat.gameutil;

namespace com.galvetia.multipacks.generic {
    /**
     * MEAT library lacks some simple text rendering stuff like DrawableSystemText, DrawableText stems from Drawable so we need 
     * to create special drawable object with configurable text drawing forward
     */
    public class GenericDrawableText:Drawable
{

	private DrawableText peer_system_text;
	private DrawableGraphicalText peer_graphical_text;
	private ParagraphFormat format;
	/// <summary>
	/// Read only in the constructor, so changing it affects only instances created afterwards.
	/// </summary>
	public static int text_type = GenericDrawableText.TEXT_GRAPHICAL;
	public const int TEXT_SYSTEM = 0;
	public const int TEXT_GRAPHICAL = 1;
	public static int system_text_offset;

	public static int[] text_colour = { 255, 255, 0 };

	public GenericDrawableText(GraphicalFont font, ParagraphFormat format, String text, int[] padding) : base() {
	    this.format=format;
	    switch(text_type) {
	    case TEXT_SYSTEM:
            // FFU
		    break;
	    case TEXT_GRAPHICAL:
		    peer_graphical_text=new DrawableGraphicalText(font, format, text, padding);
		    break;
	    }
    }

	public virtual String Text {
	    set {
    		if(peer_system_text!=null) {
		        peer_system_text.Text=value;
	    	}else {
		        peer_graphical_text.Text=value;
    		}
	    }
    }

    private MEATColor bg_colour;

	public virtual MEATColor Color {
	    set {
    		if(peer_system_text!=null) {
                peer_system_text.BgColor=value;
	    	}else {
		        peer_graphical_text.Color=value;
    		}
            // Kept so toImage can clear its image with this colour instead of transparent.
            bg_colour=value;
	    }
    }

    /**
     * Needed to be able to use scene.drawToBack
     * @return
     */
public virtual Image toImage() {
    // Wrapping this drawable in a throwaway sprite is how its rounded width and height are
    // measured.
    Sprite sprite = new Sprite(new Actor(this));
    int width = Movie.Round(sprite.Bounds[2]);
    int height = Movie.Round(sprite.Bounds[3]);

    Image img;
    img = Movie.CreateImage(Movie.Round(sprite.Bounds[2]), Movie.Round(sprite.Bounds[3]), 0);
    Graphics g = img.Graphics;
    // Clear every newly created image, to be sure, that transparency is enabled
    if(bg_colour==null) {
        g.SetColor(MEATColor.Transparent);
        g.Clear();
    }else {
        g.SetColor(bg_colour);
        g.Clear();        
    }
    // Puts the sprite's x at the point matching the paragraph's horizontal alignment, so the text
    // lands inside the image; a width of 120 gives 0 for left, 120 for right and 60 for centre.
    switch(format.HAlignment) {
    case ParagraphFormat.HALIGN_LEFT:	
	sprite.loc[0] = 0;
	break;
    case ParagraphFormat.HALIGN_RIGHT:
	sprite.loc[0] = width;
	break;
    case ParagraphFormat.HALIGN_CENTER:
	sprite.loc[0] = width/2;
	break;
    }
    sprite.Top = 0;
    sprite.draw(0, 0, g);

	// Only images without a background colour go through createImmutableImage with Movie.GREEN;
	// coloured ones are returned as drawn.
	if(bg_colour==null) {
		img = Movie.createImmutableImage(img, Movie.GREEN);
	}
    return img;
}

	public virtual bool Fill {
	    set {
    		if(peer_system_text!=null) {
                // The system peer ignores the value and just drops its background colour.
                peer_system_text.BgColor=null;
	    	}else {
		        peer_graphical_text.Fill=value;
    		}
	    }
    }

	public virtual int BaselinePosition {
        get {
    		if(peer_system_text!=null) {
                return 0;
	    	}else {
		    return 0;
    		}
	    }
    }

	public virtual bool draw(Graphics g, float loch, float locv) {
	    if(peer_system_text!=null){
		    return peer_system_text.draw(g, loch, locv);
	    }else {
		    return peer_graphical_text.draw(g, loch, locv);
	    }
	}

	public virtual MEATRectangle Bounds {
        get {
    		if(peer_system_text!=null){
	    	    return peer_system_text.Bounds;
    		}else {
	    	    return peer_graphical_text.Bounds;
	    	}        
	    }
    }
    }
}
