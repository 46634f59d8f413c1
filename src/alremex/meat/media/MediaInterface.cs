/*
 * Sound and music playback with volume and on/off settings, plus negative codes for format
 * failures.
 */
namespace com.alremex.meat.media
{
    public interface MediaInterface
    {
        int LoadSound(string name);
        int LoadSound(string name, int n_instances);
        int LoadMusic(string name);

        void Play(int id, int loop_count);
        void Play(int id, int loop_count, float volume);

        void Silence();

        int MusicVolume { get; set; }
        bool MusicOn { get; set; }
        int FxVolume { get; set; }
        bool FxOn { get; set; }
    }

    public static class MediaInterface_Fields
    {
        /// <summary>
        /// Negative values for an unsupported format and for a format error.
        /// </summary>
        public const int FORMAT_NOT_SUPPORTED = -1;
        public const int FORMAT_ERROR = -2;
    }
}
