namespace com.alremex.meat.platform.xna
{
    /// <summary>
    /// Same values as the media namespace copy; keep both in step.
    /// </summary>
    public static class MediaInterface_Fields
    {
        public const int FORMAT_NOT_SUPPORTED = -1;
        public const int FORMAT_ERROR = -2;
    }
}
