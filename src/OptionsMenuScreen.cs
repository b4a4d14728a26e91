/*
 * Options menu with eight settings entries whose labels are rebuilt from Microbes.Options after
 * every change. Selecting an entry steps a numeric setting with wraparound or flips a toggle, and
 * left and right presses step the four numeric settings down or up. Volume changes are passed on
 * to the audio manager straight away. When opened from the pause menu, the screen adds a Resume
 * entry and Back reopens the pause menu; otherwise Back saves, lifts the audio hush and closes the
 * screen, just like Resume.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Selvavan.Microbes
{
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Kept as fields so that HandleInput can tell which setting is selected by comparing
        /// references.
        /// </summary>
        readonly MenuEntry _difficultyMenuEntry;
        readonly MenuEntry _brightnessMenuEntry;
        readonly MenuEntry _musicVolumeMenuEntry;
        readonly MenuEntry _effectsVolumeMenuEntry;
        readonly MenuEntry _useSpeechMenuEntry;
        readonly MenuEntry _enemyDirectionHintMenuEntry;
        readonly MenuEntry _enemySizeHintMenuEntry;
        readonly MenuEntry _objectiveDirectionHintMenuEntry;

        /// <summary>
        /// Indexed by Difficulty, so labels need Difficulty to be 0, 1 or 2.
        /// </summary>
        readonly string[] _difficultyString = { "Nanobe", "Microbe", "Macrobe" };

        public OptionsMenuScreen(bool pauseOnBack)
            : base("Options")
        {
            // IsPopup records pauseOnBack so that OnCancel later knows to bring back the pause
            // menu.
            IsPopup = pauseOnBack;

            // The stored volumes are applied to the audio manager as soon as the screen opens.
            SetMusicVolume();
            SetEffectsVolume();

            // Created with empty text so that every label comes from SetMenuEntryText alone.
            _difficultyMenuEntry = new MenuEntry(string.Empty);
            _brightnessMenuEntry = new MenuEntry(string.Empty);
            _musicVolumeMenuEntry = new MenuEntry(string.Empty);
            _effectsVolumeMenuEntry = new MenuEntry(string.Empty);
            _useSpeechMenuEntry = new MenuEntry(string.Empty);
            _enemyDirectionHintMenuEntry = new MenuEntry(string.Empty);
            _enemySizeHintMenuEntry = new MenuEntry(string.Empty);
            _objectiveDirectionHintMenuEntry = new MenuEntry(string.Empty);
            SetMenuEntryText();

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry backMenuEntry = new MenuEntry("Back");

            _difficultyMenuEntry.Selected += DifficultyMenuEntrySelected;
            _brightnessMenuEntry.Selected += BrightnessMenuEntrySelected;
            _musicVolumeMenuEntry.Selected += MusicVolumeMenuEntrySelected;
            _effectsVolumeMenuEntry.Selected += EffectsVolumeMenuEntrySelected;
            _useSpeechMenuEntry.Selected += UseSpeechMenuEntrySelected;
            _enemyDirectionHintMenuEntry.Selected += EnemyDirectionHintMenuEntrySelected;
            _enemySizeHintMenuEntry.Selected += EnemySizeHintMenuEntrySelected;
            _objectiveDirectionHintMenuEntry.Selected += ObjectiveDirectionHintMenuEntrySelected;
            resumeGameMenuEntry.Selected += ResumeGameMenuEntrySelected;

            if (pauseOnBack)
            {
                // From the pause menu, Back goes through OnCancel, which reopens the pause menu.
                backMenuEntry.Selected += OnCancel;
            }
            else
            {
                // Otherwise Back saves and closes in the same way as Resume.
                backMenuEntry.Selected += ResumeGameMenuEntrySelected;
            }

            // Entries appear in the order they are added: Resume only when opened from the pause
            // menu, with Back always last.
            MenuEntries.Add(_difficultyMenuEntry);
            MenuEntries.Add(_brightnessMenuEntry);
            MenuEntries.Add(_musicVolumeMenuEntry);
            MenuEntries.Add(_effectsVolumeMenuEntry);
            MenuEntries.Add(_useSpeechMenuEntry);
            MenuEntries.Add(_enemyDirectionHintMenuEntry);
            MenuEntries.Add(_enemySizeHintMenuEntry);
            MenuEntries.Add(_objectiveDirectionHintMenuEntry);
            if (pauseOnBack)
            {
                MenuEntries.Add(resumeGameMenuEntry);
            }
            MenuEntries.Add(backMenuEntry);
        }

        public override bool HandleInput(InputState input)
        {
            // Left and right only step the four numeric settings; on any other entry the press
            // goes to the base menu.
            if (input.IsNewLeftPress(ControllingPlayer))
            {
                if (SelectedMenuEntry == _difficultyMenuEntry)
                {
                    Microbes.Options.Difficulty -= 1;
                    SetMenuEntryText();
                    // Returning true marks the press as handled, so the base menu does not process
                    // it as well.
                    return true;
                }
                if (SelectedMenuEntry == _brightnessMenuEntry)
                {
                    Microbes.Options.Brightness -= 1;
                    SetMenuEntryText();
                    return true;
                }
                if (SelectedMenuEntry == _musicVolumeMenuEntry)
                {
                    Microbes.Options.MusicVolume -= 1;
                    // The audio manager gets the new volume before the label is redrawn.
                    SetMusicVolume();
                    SetMenuEntryText();
                    return true;
                }
                if (SelectedMenuEntry == _effectsVolumeMenuEntry)
                {
                    Microbes.Options.EffectsVolume -= 1;
                    SetEffectsVolume();
                    SetMenuEntryText();
                    return true;
                }
            }

            if (input.IsNewRightPress(ControllingPlayer))
            {
                if (SelectedMenuEntry == _difficultyMenuEntry)
                {
                    Microbes.Options.Difficulty += 1;
                    SetMenuEntryText();
                    return true;
                }
                if (SelectedMenuEntry == _brightnessMenuEntry)
                {
                    Microbes.Options.Brightness += 1;
                    SetMenuEntryText();
                    return true;
                }
                if (SelectedMenuEntry == _musicVolumeMenuEntry)
                {
                    Microbes.Options.MusicVolume += 1;
                    SetMusicVolume();
                    SetMenuEntryText();
                    return true;
                }
                if (SelectedMenuEntry == _effectsVolumeMenuEntry)
                {
                    Microbes.Options.EffectsVolume += 1;
                    SetEffectsVolume();
                    SetMenuEntryText();
                    return true;
                }
            }

            // Everything else, such as moving the selection, choosing an entry or cancelling, is
            // handled by the base MenuScreen.
            return base.HandleInput(input);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            if (IsPopup)
            {
                // The pause menu is added before the base cancel closes this screen, so the player
                // goes back to it.
                ScreenManager.AddScreen(new PauseMenuScreen(), playerIndex);
            }

            base.OnCancel(playerIndex);
        }

        void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles 0, 1, 2 and back to 0, which keeps the index inside _difficultyString.
            Microbes.Options.Difficulty += 1;
            if (Microbes.Options.Difficulty > 2)
            {
                Microbes.Options.Difficulty = 0;
            }
            SetMenuEntryText();
        }

        void BrightnessMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Brightness steps through 0 to 10 and wraps: 10 becomes 11 and then 0.
            Microbes.Options.Brightness += 1;
            if (Microbes.Options.Brightness > 10)
            {
                Microbes.Options.Brightness = 0;
            }
            SetMenuEntryText();
        }

        void MusicVolumeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Music volume steps through 0 to 10 and wraps in the same way.
            Microbes.Options.MusicVolume += 1;
            if (Microbes.Options.MusicVolume > 10)
            {
                Microbes.Options.MusicVolume = 0;
            }
            SetMusicVolume();
            SetMenuEntryText();
        }

        void EffectsVolumeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Effects volume steps through 0 to 10 and wraps in the same way.
            Microbes.Options.EffectsVolume += 1;
            if (Microbes.Options.EffectsVolume > 10)
            {
                Microbes.Options.EffectsVolume = 0;
            }
            SetEffectsVolume();
            SetMenuEntryText();
        }

        void UseSpeechMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Each of these handlers flips one option and then redraws the labels.
            Microbes.Options.UseSpeech = !Microbes.Options.UseSpeech;
            SetMenuEntryText();
        }

        void EnemyDirectionHintMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Microbes.Options.EnemyDirectionHint = !Microbes.Options.EnemyDirectionHint;
            SetMenuEntryText();
        }

        void EnemySizeHintMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Microbes.Options.EnemySizeHint = !Microbes.Options.EnemySizeHint;
            SetMenuEntryText();
        }

        void ObjectiveDirectionHintMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Microbes.Options.ObjectiveDirectionHint = !Microbes.Options.ObjectiveDirectionHint;
            SetMenuEntryText();
        }

        void ResumeGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Saving is handed to a separate screen before this one closes. The pause menu that
            // opened this screen left the audio hushed; resuming play lifts it.
            ScreenManager.AddScreen(new SaveOptionsScreen(), ControllingPlayer);
            Microbes.AudioManager.Hush = false;
            ExitScreen();
        }

        private void SetMenuEntryText()
        {
            // Difficulty is used straight as an array index.
            _difficultyMenuEntry.Text = "Difficulty: " + _difficultyString[Microbes.Options.Difficulty];
            _brightnessMenuEntry.Text = "Brightness: " + Microbes.Options.Brightness;
            _musicVolumeMenuEntry.Text = "Music Volume: " + Microbes.Options.MusicVolume;
            _effectsVolumeMenuEntry.Text = "Effects Volume: " + Microbes.Options.EffectsVolume;
            _useSpeechMenuEntry.Text = "Speech: " + (Microbes.Options.UseSpeech ? "On" : "Off");
            _enemyDirectionHintMenuEntry.Text = "Enemy Direction Hint: " + (Microbes.Options.EnemyDirectionHint ? "On" : "Off");
            _enemySizeHintMenuEntry.Text = "Enemy Size Hint: " + (Microbes.Options.EnemySizeHint ? "On" : "Off");
            _objectiveDirectionHintMenuEntry.Text = "Objective Direction Hint: " + (Microbes.Options.ObjectiveDirectionHint ? "On" : "Off");
        }

        /// <summary>
        /// Static so that the constructor and other code can call it without a screen. The master
        /// volume is the option divided by 10, so a setting of 7 gives 0.7.
        /// </summary>
        public static void SetMusicVolume()
        {
            Microbes.AudioManager.MasterMusicVolume = Microbes.Options.MusicVolume / 10f;

            if (Microbes.AudioManager.Hush == true)
            {
                // While hushed, the playing volume is also set right away to the master scaled by
                // HUSH_FACTOR.
                Microbes.AudioManager.SetMusicVolume(Microbes.AudioManager.MasterMusicVolume * AudioManager.HUSH_FACTOR);
            }
        }

        public static void SetEffectsVolume()
        {
            // Same scaling as music: an effects setting of 4 gives 0.4.
            Microbes.AudioManager.MasterSoundEffectsVolume = Microbes.Options.EffectsVolume / 10f;

            if (Microbes.AudioManager.Hush == true)
            {
                Microbes.AudioManager.SetSoundEffectVolume(Microbes.AudioManager.MasterSoundEffectsVolume * AudioManager.HUSH_FACTOR);
            }
        }
    }
}
