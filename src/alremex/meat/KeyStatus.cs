namespace com.alremex.meat
{
	/// <summary>
	/// Key codes and game-action strokes as text entry reads them: the digit, star and pound keys
	/// are Movie's key codes, the strokes are Movie's game actions.
	/// </summary>
	public static class KeyStatus
	{
		public const int KEY_NUM0 = Movie.KEY_NUM0;
		public const int KEY_NUM1 = Movie.KEY_NUM1;
		public const int KEY_NUM2 = Movie.KEY_NUM2;
		public const int KEY_NUM3 = Movie.KEY_NUM3;
		public const int KEY_NUM4 = Movie.KEY_NUM4;
		public const int KEY_NUM5 = Movie.KEY_NUM5;
		public const int KEY_NUM6 = Movie.KEY_NUM6;
		public const int KEY_NUM7 = Movie.KEY_NUM7;
		public const int KEY_NUM8 = Movie.KEY_NUM8;
		public const int KEY_NUM9 = Movie.KEY_NUM9;
		public const int KEY_STAR = Movie.KEY_STAR;
		public const int KEY_POUND = Movie.KEY_POUND;
		public const int KEY_STROKE_UP = Movie.UP;
		public const int KEY_STROKE_DOWN = Movie.DOWN;
		public const int KEY_STROKE_LEFT = Movie.LEFT;
		public const int KEY_STROKE_RIGHT = Movie.RIGHT;
	}
}
