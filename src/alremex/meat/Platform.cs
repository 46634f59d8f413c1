/*
 * Holds process-wide static settings: a default package string and a three-element text outline
 * colour array.
 */
namespace com.alremex.meat {
    public class Platform {
        public static string default_package = string.Empty;

        static int[] text_outline_colour = new int[3];

        public static int[] TextOutlineColour {
            get { return text_outline_colour; }
            set { text_outline_colour = value; }
        }
    }
}
