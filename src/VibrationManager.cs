/*
 * Drives gamepad rumble for one active player from two countdown timers, one per motor. Requests
 * only ever extend a timer. Update has to be called every frame to count both timers down and to
 * set each motor fully on or off, depending on whether its timer is still positive. Changing the
 * active player stops vibration on all four controllers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Selvavan.Microbes
{
    public static class VibrationManager
    {
        private static PlayerIndex _playerIndex;

        private static float _leftMotorTime;
        private static float _rightMotorTime;

        public static void SetActivePlayerIndex(PlayerIndex playerIndex)
        {
            _playerIndex = playerIndex;
            // Only the controllers are stopped; the timers are not reset, so any remaining time
            // rumbles the new player's pad on the next Update.
            ClearAllVibrations();
        }

        public static void SetBothVibrations(float duration)
        {
            SetLowFrequencyVibration(duration);
            SetHighFrequencyVibration(duration);
        }

        public static void SetLowFrequencyVibration(float duration)
        {
            // Max keeps the longer request: with 0.5 remaining, a new 0.2 still leaves 0.5.
            _leftMotorTime = System.Math.Max(_leftMotorTime, duration);
        }

        public static void SetHighFrequencyVibration(float duration)
        {
            _rightMotorTime = System.Math.Max(_rightMotorTime, duration);
        }

        public static void Update(GameTime gameTime)
        {
            // Timers keep falling below zero while idle, and a later request still takes effect
            // because Max picks the positive duration.
            _leftMotorTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            _rightMotorTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

            if(_rightMotorTime > 0 && _leftMotorTime > 0)
            {
                GamePad.SetVibration(_playerIndex, 1f, 1f);
            }
            else if(_rightMotorTime > 0)
            {
                GamePad.SetVibration(_playerIndex, 0f, 1f);
            }
            else if(_leftMotorTime > 0)
            {
                GamePad.SetVibration(_playerIndex, 1f, 0f);
            }
            else
            {
                GamePad.SetVibration(_playerIndex, 0f, 0f);
            }
        }

        private static void ClearAllVibrations()
        {
            // Indices 0 to 3 cover PlayerIndex.One through PlayerIndex.Four.
            for (int i = 0; i <= 3; i++)
            {
                GamePad.SetVibration((PlayerIndex)i, 0f, 0f);
            }
        }
    }
}
