using com.alremex.meat;
using com.alremex.meat.motion;
using com.galvetia.genericarcade;

namespace com.galvetia.multipacks.generic {
    /// <summary>
    /// The contract every game screen fulfils for the menu and host.
    /// </summary>
    public abstract class GenericGame : com.alremex.meat.Scene {

        /**
         * Called when game is started
         */
        public abstract void startGame();

        /**
         * Called when choosing game from main menu
         */
        public abstract void resumeGame();

        /**
         * Purpose is to free up memory occupied by game resources
         */
        public abstract void freeMemory();

        /**
         * Called when game is paused, coming from main menu or when leaving application
         */
        public abstract void pause(bool on);
        /// <summary>
        /// Lets a game refuse pause requests.
        /// </summary>
        public abstract bool pauseAllowed();

        /**
         * Called at startup, game is responsible for preloading and initializing all resources - graphics, sound, data, etc
         */
        public abstract void loadSounds();

        /**
         * Poll game for current score, for saving purposes
         */
        public abstract int Score {
            get;
        }
        public abstract void redrawHUD();
        public abstract void redrawBorder();

        public abstract void soundOn();

        /// <summary>
        /// Returns whether leaving to the main menu happened.
        /// </summary>
        public abstract bool quitToMainMenu();

        /// <summary>
        /// Optional hook; by default it does nothing.
        /// </summary>
        public virtual void RefreshGraphicsContext() {}

        static GenericGame() {
        }

        public GenericGame() {
        }

        /// <summary>
        /// x and y are not used. The scene always starts at 0,0 with the given size.
        /// </summary>
        public GenericGame(int x, int y, int width, int height)
        : base(0,0,width,height)
        {

        }
    }
}
