using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Selvavan.Microbes
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Microbes : Game
    {
        public static string Copyright
        {
            get
            {
                
                var attribute = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false) as AssemblyCopyrightAttribute;

                if (attribute == null) 
                    return "Not Found";
                return attribute.Copyright;
            }
        }

        #region Constructor

        readonly GraphicsDeviceManager _graphics;

        bool _sizeSet;

        public Microbes()
        {
            // The static accessors all point at this single game instance and its managers, which
            // are set here before anything else can use them.
            Instance = this;
            Random = new Random();

            Content.RootDirectory = "Content";
            // Defaults to a 1280x720 back buffer; Update may switch it once to 1024x768.
            _graphics = new GraphicsDeviceManager(this) { PreferMultiSampling = true, PreferredBackBufferWidth = 1280, PreferredBackBufferHeight = 720 };

            ObjectManager = new ObjectManager();
            UpdateManager = new UpdateManager();
            ScheduledEventManager = new ScheduledEventManager();
            AudioManager = new AudioManager();
            ScreenManager = new ScreenManager(this) { TraceEnabled = false };


            Components.Add(ScreenManager);
            ScreenManager.AddScreen(new TitleScreen(), null);

            Components.Add(new GamerServicesComponent(this));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The current version of the game, in Major.Minor.Build.Revision format.
        /// </summary>
        public static string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// The only instance of this microbes game!
        /// </summary>
        public static Microbes Instance { get; protected set; }

        /// <summary>
        /// The current instance of the object manager.
        /// </summary>
        public static ObjectManager ObjectManager { get; protected set; }

        /// <summary>
        /// The current instance of the UpdateManager
        /// </summary>
        public static UpdateManager UpdateManager { get; protected set; }

        /// <summary>
        /// Created lazily with default values on first read, so this never returns null unless null
        /// is assigned through the setter.
        /// </summary>
        public static SaveGame CurrentSaveData
        {
            get
            {
                if (_currentSaveData == null)
                {
                    _currentSaveData = new SaveGame
                    {
                        HighestLevelReached = -1,
                        LevelSpitUnlocked = int.MaxValue,
                        TotalStatistics = new Statistics()
                    };
                }

                return _currentSaveData;
            }
            set { _currentSaveData = value; }
        }

        public static Options Options
        {
            get { return _options; }
            // Volumes are applied the moment Options is assigned, so the audio must be usable
            // before any assignment.
            set
            {
                _options = value;
                OptionsMenuScreen.SetEffectsVolume();
                OptionsMenuScreen.SetMusicVolume();
            }
        }


        /// <summary>
        /// The current instance of the ScheduledEventManager
        /// </summary>
        public static ScheduledEventManager ScheduledEventManager { get; protected set; }

        /// <summary>
        /// The AudioManager with all the music and sound effects.
        /// </summary>
        public static AudioManager AudioManager { get; protected set; }

        /// <summary>
        /// The ScreenManager that all the menus belong to.
        /// </summary>
        public static ScreenManager ScreenManager { get; protected set; }

        public static BarrierManager BarrierManager { get; set; }

        public static Random Random { get; protected set; }


        private static SaveGame _currentSaveData;
        private static Options _options;

        #endregion

        #region Overrides

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            AudioManager.Stop();
            AudioManager.RemoveAllSongs();
            base.UnloadContent();
        }

        protected override void Initialize()
        {
            // Managers start before base.Initialize, which is where XNA calls LoadContent and
            // initializes components.
            ObjectManager.Start();
            UpdateManager.Start();
            ScheduledEventManager.Start();
            AudioManager.Start();
            base.Initialize();
        }

        protected override void OnExiting(object sender, EventArgs args)
        {
            // Managers stop in the reverse order of Initialize.
            base.OnExiting(sender, args);
            AudioManager.Stop();
            ScheduledEventManager.Stop();
            UpdateManager.Stop();
            ObjectManager.Stop();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);


            // check if we need to set window size (for devices like macbooks air)
            // which have odd form factors
            if (!_sizeSet)
            {
                if (!_graphics.GraphicsDevice.Adapter.IsWideScreen)
                {
                    _graphics.PreferredBackBufferWidth = 1024;
                    _graphics.PreferredBackBufferHeight = 768;
                    _graphics.ApplyChanges();
                }
                _sizeSet = true;
            }
                

            StatisticsManager.Update(gameTime);
            VibrationManager.Update(gameTime);

            ObjectManager.Update(gameTime);
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            _graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }

        #endregion
    }
}
