/*
 * Plays a looping menu animation behind other screens through one static AnimationPlayer that
 * every instance shares. LoadVideo must run before any other member, because the pause, resume,
 * draw and load calls all use that player.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System.Threading;

namespace Selvavan.Microbes
{
    internal class BackgroundScreen : GameScreen
    {
        private static AnimationPlayer _animationPlayer;
        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public static Video Video { get; protected set; }

        public static void PauseVideo()
        {
            _animationPlayer.Pause();
        }

        public static void ResumeVideo()
        {
            _animationPlayer.Resume();
        }

        public static void LoadVideo()
        {
            // Starts the player and pauses it straight away, so it stays ready but held until
            // LoadContent or ResumeVideo resumes it.
            _animationPlayer = new AnimationPlayer("Videos/menu ", 1, 79, 20f, true);
            _animationPlayer.Play();
            _animationPlayer.Pause();
        }

        public override void Draw(GameTime gameTime)
        {
            _animationPlayer.Draw(gameTime);
        }

        public override void LoadContent()
        {
            _animationPlayer.Resume();
        }

        /// <summary>
        /// Passes false for coveredByOtherScreen so the base update never treats this screen as
        /// covered, whatever screens sit above it.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Always update whether we are covered or not!
            base.Update(gameTime, otherScreenHasFocus, false);
        }
    }
}
