/*
 * Collects build-wide settings as fields of one class: feature switches, service identifiers,
 * screen, splash and frame-rate sizes, key codes, colour components and option values. Every
 * member except Audio_Active is a const, which C# copies into each referencing assembly at compile
 * time, so changing one means rebuilding those callers. Audio_Active is a static field and can
 * change while running. The class holds no logic, and what each value means is decided by the code
 * that reads it.
 */
namespace constants
{
public class Constants
{
	/// <summary>
	/// Values for Delay_Type. Delay_Type below holds 1, the value of DELAY_LINEAR.
	/// </summary>
	public const int DELAY_LINEAR = 1;
	public const int DELAY_MULTITHREADED = 2;

	/// <summary>
	/// Interstitial_Type below holds 4, the value of IMAGE_AND_TEXT. TEXT_ONLY, which is 3, is
	/// declared further down.
	/// </summary>
	public const int IMAGE_AND_TEXT = 4;
	public const int IMAGE_ONLY = 2;
	
	/// <summary>
	/// PACKAGED and LOOSE are 0 and 1. No other field in this class refers to them.
	/// </summary>
	public const int LOOSE = 1;
	public const int PACKAGED = 0;
	
	public const int Splash1_Alignment = 2;
	public const int Splash2_Alignment = 16;
	
	public const int TEXT_ONLY = 3;
	
	public const bool Splash_1 = false;
	public const bool Splash_2 = false;
	public const string Banner_Id = "ca-app-pub-0000000000000000/0000000000";
	public const string Interstitial_Id = "ca-app-pub-0000000000000000/0000000001";
	public const bool Gaming_Platform_Enabled = false;
	/// <summary>
	/// Several settings hold the text "false" as a string rather than a bool, so readers must
	/// compare strings.
	/// </summary>
	public const string Gaming_Platform_Id = "false";
	public const string RateApp_Id = "false";
	public const bool Rate_Me = false;
	public const bool AdSell = true;
	public const bool Ad_Supported = true;
	public const bool Ad_Banner = true;
	public const bool Ad_Interstitial = true;
	/// <summary>
	/// A const string can be null, so readers must check it before use.
	/// </summary>
	public const string DefaultLanguage = null;
	public const bool GMG = false;
	public const string GMG_Url = "";
	public const string Alternative_Font_File = "";
	public const bool Embed = false;
	/// <summary>
	/// Several sizes here are -1. This class gives that value no meaning; the code that reads them
	/// does.
	/// </summary>
	public const int Game_Height = -1;
	public const int Game_Width = -1;
	public const string Graphical_Font_File = "";
	public const int Grid_Size = -1;
	public const string HUD_Font_File = "";
	public const bool Highscore_Background = true;
	public const int Highscore_Margin_Bottom = 0;
	public const int Highscore_Margin_Left = 2;
	public const int Hud_Size = 0;
	public const bool IASDK_Require_Ad_Server_To_Run = false;
	public const string MEAT_Splash_Format = "jpg";
	public const string Property_File_Name = "properties.txt";
	public const bool UpSell = false;
	public const bool Use_DrawRect = true;
	public const bool Use_Graphical_Fonts = true;
	public const bool Volume_Control_Supported = true;
	public const bool Background_Music = true;
	public const bool Sound_FX = true;
	public const int Audio_Volume = 10;
	public const int Background_Images = 0;
	public const int Button_Cols = 1;
	public const int Button_Rows = 1;
	/// <summary>
	/// The only non-const member, and so the one setting that can be changed at run time.
	/// </summary>
	public static bool Audio_Active = true;
	public const bool Cache_Properties = true;
	public const bool Cache_Resources = false;
	public const int Delay_Type = 1;
	public const bool Erase_Game_Warning = false;
	/// <summary>
	/// Colours are stored as separate red, green and blue integers, each within 0 to 255 here,
	/// except the Menu_Splash2 triple, which is -1.
	/// </summary>
	public const int Image_Bg_Blue = 23;
	public const int Image_Bg_Green = 41;
	public const int Image_Bg_Red = 67;
	public const int Interstitial_Images = 0;
	public const int Interstitial_Type = 4;
	public const bool Keypad_Supported = true;
	public const bool Label_Softkeys = false;
	public const bool Landscape_Warning = true;
	/// <summary>
	/// Language codes joined by commas in one string, so readers must split it themselves.
	/// </summary>
	public const string Language_Support = "en,fr,it,de,es";
	public const bool Layout_Text_Cutout = false;
	public const int Loading_Text_Bg_Blue = 0;
	public const int Loading_Text_Bg_Green = 217;
	public const int Loading_Text_Bg_Red = 255;
	public const int Loading_Text_Blue = 139;
	public const int Loading_Text_Green = 99;
	public const int Loading_Text_Red = 25;
	public const int Loading_X = 88;
	public const int Loading_Y = 190;
	public const int MEAT_Command_Left = 44;
	public const int MEAT_Command_Right = 46;
	public const bool MEAT_Debug = false;
	public const int MEAT_Delete_Key = 47;
	public const int MEAT_Display_Height = 960;
	public const int MEAT_Display_Width = 640;
	public const bool MEAT_Double_Buffer = false;
	public const int MEAT_Frame_Rate = 24;
	public const int MEAT_Icon_Height = 24;
	public const int MEAT_Icon_Width = 24;
	public const int MEAT_Quit_Key = 0;
	public const int MEAT_Redraw_Ratio = 1;
	public const int MEAT_Splash_Height = 1280;
	public const int MEAT_Splash_Width = 800;
	public const int Menu_Bg_Blue = 24;
	public const int Menu_Bg_Green = 0;
	public const int Menu_Bg_Red = 0;
	public const int Menu_Splash1_Blue = 0;
	public const int Menu_Splash1_Green = 0;
	public const int Menu_Splash1_Red = 0;
	public const int Menu_Splash2_Blue = -1;
	public const int Menu_Splash2_Green = -1;
	public const int Menu_Splash2_Red = -1;
	public const int Movie_Height = -1;
	public const int Movie_Width = -1;
	public const bool Multi_Lingual = true;
	public const int Normal = 18;
	public const int Options_Menu_Type = 1;
	public const string PX_Name = "48px";
	public const int Pad_Bg_Blue = 9;
	public const int Pad_Bg_Green = 95;
	public const int Pad_Bg_Red = 242;
	public const bool Preload_Sounds = false;
	public const bool QWERTY_Supported = false;
	public const bool Scroll_Instructions = false;
	public const bool Show_Loading_Screen = false;
	public const bool Soft_Pause = false;
	public const bool Softkeys_Supported = true;
	public const bool StarPound_Supported = true;
	public const int Text_Blue = 0;
	public const int Text_Green = 172;
	public const int Text_Red = 243;
	public const int Ticker_Bg_Blue = 196;
	public const int Ticker_Bg_Green = 194;
	public const int Ticker_Bg_Red = 168;
	public const bool Touchscreen_Supported = true;
	public const bool Use_Highscore_Agent = true;
}
}
