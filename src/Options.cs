/*
 * Holds the player's settings in memory; each integer setter wraps around its range instead of
 * clamping, so stepping past one end of a scale lands on the other end.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selvavan.Microbes
{
    public class Options
    {
        int _difficulty = 1;
        int _brightness = 5;
        bool _useSpeech = true;
        bool _enemyDirectionHint = true;
        bool _enemySizeHint = true;
        bool _objectiveDirectionHint = true;
        bool _showHud = true;
        /// <summary>
        /// Volume defaults are the audio manager's master volumes times ten, truncated, so 0.75
        /// gives 7; field initializers skip the setters, so these starting values are not wrapped.
        /// </summary>
        int _musicVolume = (int)(Microbes.AudioManager.MasterMusicVolume * 10);
        int _effectsVolume = (int)(Microbes.AudioManager.MasterSoundEffectsVolume * 10);

        public int Difficulty
        {
            get { return _difficulty; }
            set 
            { 
                // Wraps over 0 to 2: any value above 2 becomes 0 (3 or 5 alike), and any negative
                // value becomes 2.
                if (value > 2) _difficulty = 0;
                else if (value < 0) _difficulty = 2;
                else _difficulty = value;
           
            }
        }

        public int Brightness
        {
            get { return _brightness; }
            set 
            {
                // Wraps over 0 to 10, so 11 gives 0 and -1 gives 10.
                if (value > 10) _brightness = 0;
                else if (value < 0) _brightness = 10;
                else _brightness = value; 
            }
        }

        public Boolean ShowHud
        {
            get { return _showHud; }
            set { _showHud = value; }
        }

        public Boolean ObjectiveDirectionHint
        {
            get { return _objectiveDirectionHint; }
            set { _objectiveDirectionHint = value; }
        }

        public Boolean EnemyDirectionHint
        {
            get { return _enemyDirectionHint; }
            set { _enemyDirectionHint = value; }
        }

        public Boolean EnemySizeHint
        {
            get { return _enemySizeHint; }
            set { _enemySizeHint = value; }
        }

        public Boolean UseSpeech
        {
            get { return _useSpeech; }
            set { _useSpeech = value; }
        }

        public int MusicVolume
        {
            get { return _musicVolume; }
            set 
            {
                // Same 0 to 10 wrap as brightness, so a slider stepped up from 10 drops to 0.
                if (value > 10) _musicVolume = 0;
                else if (value < 0) _musicVolume = 10;
                else _musicVolume = value;
            }
        }

        public int EffectsVolume
        {
            get { return _effectsVolume; }
            set 
            {
                // Effects volume wraps the same way: 11 gives 0, -1 gives 10.
                if (value > 10) _effectsVolume = 0;
                else if (value < 0) _effectsVolume = 10;
                else _effectsVolume = value;
            }
        }
    }
}
