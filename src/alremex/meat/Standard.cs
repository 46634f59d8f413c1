/*
 * Declares the platform abstraction that the game code works against. Image and MEATPlatform cover
 * graphics, input, storage, media, ads and app services. MEATGamingPlatform is a base class whose
 * members do nothing. SpriteObserver receives per-sprite callbacks, and Drawable is for objects
 * that draw at a location. The enums are bit flags for directions, motion-limit actions and image
 * flips, plus a numbered list of easing curves.
 */
using System;
using System.IO;

namespace com.alremex.meat
{
    /// <summary>
    /// Extends IDisposable, so the holder of an Image is expected to dispose it.
    /// </summary>
    public interface Image : IDisposable
    {
        int Width { get; }

        int Height { get; }

        Graphics Graphics { get; }

        object Peer { get; }
    };

    public interface MEATPlatform
    {
        void UpdateKeyboardState(Movie movie);
        void UpdatePointerState(Movie movie);

        int GetGameAction(Movie movie, int k);

        bool KeyHeld(int keycode);

        Image CreateImage(string path);
        Image CreateImage(int width, int height);
        /// <summary>
        /// Builds an image from a slice of a byte buffer, starting at offset and running for length
        /// bytes.
        /// </summary>
        Image CreateImage(byte[] bytes, int offset, int length);

        Graphics Graphics { get; }

        int DisplayWidth { get; }
        int DisplayHeight { get; }
        void SetFrameRate(int fps);

        Stream ReadFromStorage(string name);
        Stream WriteToStorage(string name);
        void EraseStorage(string name);

        Stream ResourceAsStream(string name);

        com.alremex.meat.media.MediaInterface MediaInterface { get; }

        string AppProperty(string name);
        int OpenUrlInBrowser(string name);
        int RateApp(string id);
        string Version { get; }
        float VersionNumber { get; }
        void QuitApp();
        void Debug(string s);

        MEATAdPlatform Ads { get; set; }
        MEATGamingPlatform Gaming { get; }
        void InitGamingPlatform(string id);
    }

    /// <summary>
    /// Every member is a no-op. The constructor ignores its id, sign-in and status report false,
    /// and SignedInName is null until a subclass overrides these.
    /// </summary>
    public class MEATGamingPlatform
    {
        public MEATGamingPlatform(string id) { }
        public virtual bool SignIn() { return false; }
        public virtual bool IsSignedIn() { return false; }
        public virtual void SubmitScore(int score) { }
        public virtual void DisplayScores() { }
        public virtual string SignedInName { get { return null; }}
    }

    public interface SpriteObserver
    {
        void spriteDied(Sprite sprite);

        void spriteChangedActor(Sprite sprite, Actor actor);

        bool update(Sprite sprite);

        bool doCollisionDetection(Sprite sprite);

        bool motionEvent(Sprite sprite, com.alremex.meat.motion.Motion motion, Actions action);

        void timerEvent(Sprite sprite, int id);

        bool pointerEvent(Sprite sprite, PointerEvent pe, int event_type, int x, int y);
    }

    public interface Drawable
    {
        bool draw(Graphics g, float loch, float locv);
        MEATRectangle Bounds { get; }
    }

    [Flags]
    public enum Directions
    {
        None = 0,
        Left = 1,
        Right = 2,
        Up = 4,
        Down = 8,
        Horizontal = 16,
        Vertical = 32,
        All = 64
    };

    [Flags]
    public enum Actions
    {
        None = 0,
        Stop = 1,
        Die = 2,
        Reset = 4,
        Reverse = 8,
        Wrap = 16,
        MinRange = 32,
        MaxRange = 64,
        Continue = 128,
        Center = 256,
        Pause = 512
    };

    /// <summary>
    /// These are plain numbers, not flags. After Linear, each curve family takes four values in the
    /// order Out, In, InOut, OutIn.
    /// </summary>
    public enum Equations
    {
        Linear = 0,
        QuadEaseOut = 1,
        QuadEaseIn = 2,
        QuadEaseInOut = 3,
        QuadEaseOutIn = 4,
        ExpoEaseOut = 5,
        ExpoEaseIn = 6,
        ExpoEaseInOut = 7,
        ExpoEaseOutIn = 8,
        CubicEaseOut = 9,
        CubicEaseIn = 10,
        CubicEaseInOut = 11,
        CubicEaseOutIn = 12,
        QuartEaseOut = 13,
        QuartEaseIn = 14,
        QuartEaseInOut = 15,
        QuartEaseOutIn = 16,
        QuintEaseOut = 17,
        QuintEaseIn = 18,
        QuintEaseInOut = 19,
        QuintEaseOutIn = 20,
        CircEaseOut = 21,
        CircEaseIn = 22,
        CircEaseInOut = 23,
        CircEaseOutIn = 24,
        SineEaseOut = 25,
        SineEaseIn = 26,
        SineEaseInOut = 27,
        SineEaseOutIn = 28,
        ElasticEaseOut = 29,
        ElasticEaseIn = 30,
        ElasticEaseInOut = 31,
        ElasticEaseOutIn = 32,
        BounceEaseOut = 33,
        BounceEaseIn = 34,
        BounceEaseInOut = 35,
        BounceEaseOutIn = 36,
        BackEaseOut = 37,
        BackEaseIn = 38,
        BackEaseInOut = 39,
        BackEaseOutIn = 40
    };

    [Flags]
    public enum GraphicTransformations
    {
        None = 0,
        FlipHorizontal = 1,
        FlipVertical = 2
    };
}
