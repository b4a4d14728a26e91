/*
 * Loads the game's songs and sound effects into key-indexed dictionaries and plays them through
 * MediaPlayer and SoundEffect. Start runs Initialize, which loads every asset; before that, every
 * play call finds no entry and does nothing. Music loudness is the master volume times the current
 * song's relative volume, clamped to 0–1, and is scaled by HUSH_FACTOR while Hush is on and
 * silenced through MediaPlayer.IsMuted while Mute is on. All effects share the global
 * SoundEffect.MasterVolume, which Mute holds at 0. A new master volume is applied at once only
 * when neither Hush nor Mute is on; otherwise it is stored and applied when either flag is turned
 * off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Selvavan.Microbes
{
	/// <summary>
	/// It holds no static state of its own but writes the process-wide MediaPlayer settings and
	/// SoundEffect.MasterVolume, so two instances would overwrite each other's levels.
	/// </summary>
	public sealed class AudioManager
	{
		#region Defaults

		/// <summary>
		/// With the relative volume of 0.5 that Initialize gives every song, this starting level
		/// makes MediaPlayer.Volume 0.5 × 0.5 = 0.25.
		/// </summary>
		public const float DEFAULT_MASTER_MUSIC_VOLUME = 0.5f;
		public const float DEFAULT_MASTER_SOUND_EFFECTS_VOLUME = 1f;
		/// <summary>
		/// Scales both master volumes while Hush is on: music 0.5 × 0.2 × relative 0.5 gives 0.05.
		/// Initialize also uses it as the per-play volume of PumpkinFart.
		/// </summary>
		public const float HUSH_FACTOR = 0.2f;

		#endregion

		#region Enums and Structs

		/// <summary>
		/// The declaration order is the cycle order for NextSong and PreviousSong. Count is a
		/// sentinel equal to the number of songs (6) and must stay last, so the modulo wrap covers
		/// exactly the real keys.
		/// </summary>
		public enum SongKeys
		{
			Breakthru,
			Ooze,
			Cyber,
			Drifted,
			Eternal,
			Hero,

			Count
		}

		/// <summary>
		/// Count is a sentinel after the last key, and Initialize loads no asset for it.
		/// ThisPowerUpIsLocked and the keys from SpeedPlus25Percent on load from the Voices folder.
		/// </summary>
		public enum SoundEffectKeys
		{
			Bomb,
			Bullet,
			Car,
			Chicken,
			CrowdScream,
			Goat,
			GorkDie,
			GorkEat,
			GorkHurt,
			GorkSpit,
			Jet,
			Laser1,
			Laser2,
			PoliceBullet,
			PoohToss,
			PowerUp,
			PumpkinFart,
			RobotAlert,
			Sheep,
			Siren1,
			Siren2,
			Tank,
			TankShoot,
			ThisPowerUpIsLocked,

			SpeedPlus25Percent,
			SizePlus10Percent,
			SuperSized,
			SpitRangeIncreased25Percent,
			StealthPlus50Percent,
			Stealth100Percent,
			EnemyAggressionReduced25Percent,
			EnemiesImmobile,
			EnemySpeedMinus25Percent,
			Invincible,

			SpitterMutationUnlocked,
			SpitterPowerUpExpired,
			GorkNoFurther,

			Count
		}

		#endregion

		#region State

		/// <summary>
		/// Each entry holds the Song, whether MediaPlayer repeats it, and its relative volume;
		/// PlaySong applies them in that order.
		/// </summary>
		private readonly Dictionary<SongKeys, Tuple<Song, bool, float>> _songDictionary = new Dictionary<SongKeys, Tuple<Song, bool, float>>();

		/// <summary>
		/// Fire-and-forget effects, each with the volume passed to SoundEffect.Play. Every play
		/// starts a separate sound, so overlapping plays of one key can sound together.
		/// </summary>
		private readonly Dictionary<SoundEffectKeys, Tuple<SoundEffect, float>> _soundEffectDictionary = new Dictionary<SoundEffectKeys, Tuple<SoundEffect, float>>();
		/// <summary>
		/// One reusable instance per key, for sounds that must loop or be stopped, paused or
		/// queried. A key can also have an entry in the effect dictionary, which plays separately
		/// at its own volume.
		/// </summary>
		private readonly Dictionary<SoundEffectKeys, SoundEffectInstance> _soundEffectInstanceDictionary = new Dictionary<SoundEffectKeys, SoundEffectInstance>();

		private float _masterMusicVolume = DEFAULT_MASTER_MUSIC_VOLUME;
		private float _masterSoundEffectsVolume = DEFAULT_MASTER_SOUND_EFFECTS_VOLUME;

		#endregion

		#region Flags

		private bool _isPaused = false;
		private bool _hush = false;
		private bool _mute = false;

		/// <summary>
		/// The current song's factor, clamped to 0–1 by SetRelativeMusicVolume. It starts at 0, so
		/// SetMusicVolume yields silence until a song has been played.
		/// </summary>
		private float _relativeMusicVolume;

		#endregion

		#region Accessors and Mutators

		public bool IsStarted
		{
			get;
			private set;
		}

		/// <summary>
		/// Acts only on a change, so setting the same value twice does not call Pause or Resume
		/// again. It affects music only, not effect instances.
		/// </summary>
		public bool IsPaused
		{
			get { return _isPaused; }
			set
			{
				if (_isPaused == value) return;
				_isPaused = value;
				if (_isPaused)
				{
					PauseSong();
				}
				else
				{
					ResumeSong();
				}
			}
		}

		public bool Hush
		{
			get { return _hush; }
			set
			{
				if (value && !_hush)
				{
					// Music stays muted through MediaPlayer.IsMuted; effects keep master volume 0
					// while muted.
					SetMusicVolume(MasterMusicVolume * HUSH_FACTOR);
					// While muted, effects must stay at master volume 0, so only music is rescaled
					// here; turning Mute off later applies the hushed effect level.
					if (!Mute)
						SetSoundEffectVolume(MasterSoundEffectsVolume * HUSH_FACTOR);
				}
				else if (!value && _hush)
				{
					SetMusicVolume(MasterMusicVolume);
					if (!Mute)
						SetSoundEffectVolume(MasterSoundEffectsVolume);
				}
				// The flag is written last, so the branches above compare against the old value
				// and pass the factor explicitly instead of reading Hush.
				_hush = value;
			}
		}

		public bool Mute
		{
			get { return _mute; }
			set
			{
				// IsMuted silences music without changing MediaPlayer.Volume, so Hush and
				// RelativeMusicVolume can keep adjusting that volume while muted.
				if (value && !_mute)
				{
					MediaPlayer.IsMuted = true;
					SetSoundEffectVolume(0f);
				}
				else if (!value && _mute)
				{
					MediaPlayer.IsMuted = false;
					// Unmuting applies the master volumes, which may have changed while muted,
					// hushed if Hush is on.
					SetMusicVolume(MasterMusicVolume * (Hush ? HUSH_FACTOR : 1f));
					SetSoundEffectVolume(MasterSoundEffectsVolume * (Hush ? HUSH_FACTOR : 1f));
				}
				_mute = value;
			}
		}

		public float MasterMusicVolume
		{
			get { return _masterMusicVolume; }
			set
			{
				_masterMusicVolume = value;
				// While Hush or Mute is on, the value is only stored; turning Hush off or Mute off
				// applies it.
				if (!Hush && !Mute)
				{
					SetMusicVolume(MasterMusicVolume);
				}
			}
		}

		public float MasterSoundEffectsVolume
		{
			get { return _masterSoundEffectsVolume; }
			set
			{
				_masterSoundEffectsVolume = value;
				// Follows the same rule as MasterMusicVolume, but for SoundEffect.MasterVolume.
				if (!Hush && !Mute)
				{
					SetSoundEffectVolume(MasterSoundEffectsVolume);
				}
			}
		}

		/// <summary>
		/// Set only through SetRelativeMusicVolume, which clamps the value first.
		/// </summary>
		public float RelativeMusicVolume
		{
			get { return _relativeMusicVolume; }
			private set
			{
				_relativeMusicVolume = value;
				// Reapplies the master volume so the new relative factor is heard at once, hushed
				// if Hush is on; Mute keeps the player muted.
				SetMusicVolume(MasterMusicVolume * (Hush ? HUSH_FACTOR : 1f));
			}
		}

		/// <summary>
		/// Before any song has played this is Breakthru, the first key. PlaySong updates it before
		/// starting playback.
		/// </summary>
		public SongKeys CurrentSongKey
		{
			get;
			private set;
		}

		#endregion

		#region Main Interface

		/// <summary>
		/// Reports true after loading. Calling it again reloads the assets and overwrites every
		/// entry, since the Set methods assign by key.
		/// </summary>
		public bool Start()
		{
			Initialize();
			IsStarted = true;
			return IsStarted;
		}

		/// <summary>
		/// Only clears the flag; it stops no music or effects and keeps every loaded entry.
		/// </summary>
		public bool Stop()
		{
			IsStarted = false;
			return IsStarted;
		}

		/// <summary>
		/// Registers every song as repeating at relative volume 0.5. Some effects get both a
		/// fire-and-forget entry and a controllable instance.
		/// </summary>
		public void Initialize()
		{
			SetSong(SongKeys.Breakthru, new Tuple<Song, bool, float>(Microbes.Instance.Content.Load<Song>("Sounds/Music/breakthru"), true, 0.5f));
			SetSong(SongKeys.Ooze, new Tuple<Song, bool, float>(Microbes.Instance.Content.Load<Song>("Sounds/Music/ooze"), true, 0.5f));
			SetSong(SongKeys.Cyber, new Tuple<Song, bool, float>(Microbes.Instance.Content.Load<Song>("Sounds/Music/cyber"), true, 0.5f));
			SetSong(SongKeys.Drifted, new Tuple<Song, bool, float>(Microbes.Instance.Content.Load<Song>("Sounds/Music/drifted"), true, 0.5f));
			SetSong(SongKeys.Eternal, new Tuple<Song, bool, float>(Microbes.Instance.Content.Load<Song>("Sounds/Music/Eternal"), true, 0.5f));
			SetSong(SongKeys.Hero, new Tuple<Song, bool, float>(Microbes.Instance.Content.Load<Song>("Sounds/Music/Hero"), true, 0.5f));

			var bomb = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/bomb");
			SetSoundEffect(SoundEffectKeys.Bomb, new Tuple<SoundEffect, float>(bomb, 1f));
			var bombInstance = bomb.CreateInstance();
			bombInstance.IsLooped = false;
			// Instance volume is relative; the master volume reaches instances through
			// SoundEffect.MasterVolume, as it does other effects.
			bombInstance.Volume = 1f;
			SetSoundEffectInstance(SoundEffectKeys.Bomb, bombInstance);

			var bullet = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/bullet");
			SetSoundEffect(SoundEffectKeys.Bullet, new Tuple<SoundEffect, float>(bullet, 1f));

			var car = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/car");
			SetSoundEffect(SoundEffectKeys.Car, new Tuple<SoundEffect, float>(car, 1f));
			var carInstance = car.CreateInstance();
			// Looped instances (car, jet, both sirens, tank) keep playing until they are stopped
			// or paused. PlaySoundEffectInstance will not restart one that is already playing.
			carInstance.IsLooped = true;
			carInstance.Volume = 1f;
			SetSoundEffectInstance(SoundEffectKeys.Car, carInstance);

			var chicken = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/Chicken");
			SetSoundEffect(SoundEffectKeys.Chicken, new Tuple<SoundEffect, float>(chicken, 1f));

			var crowdScream = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/crowdScream");
			// 0.5 is only the fire-and-forget volume; the instance below plays at its own Volume
			// of 1.
			SetSoundEffect(SoundEffectKeys.CrowdScream, new Tuple<SoundEffect, float>(crowdScream, 0.5f));
			var crowdScreamInstance = crowdScream.CreateInstance();
			crowdScreamInstance.IsLooped = false;
			crowdScreamInstance.Volume = 1f;
			SetSoundEffectInstance(SoundEffectKeys.CrowdScream, crowdScreamInstance);

			var goat = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/Goat");
			SetSoundEffect(SoundEffectKeys.Goat, new Tuple<SoundEffect, float>(goat, 1f));

			var gorkDie = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/gorkDie");
			SetSoundEffect(SoundEffectKeys.GorkDie, new Tuple<SoundEffect, float>(gorkDie, 1f));

			var gorkEat = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/gorkEat");
			SetSoundEffect(SoundEffectKeys.GorkEat, new Tuple<SoundEffect, float>(gorkEat, 1f));

			var gorkHurt = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/gorkHurt");
			SetSoundEffect(SoundEffectKeys.GorkHurt, new Tuple<SoundEffect, float>(gorkHurt, 1f));
			var gorkHurtInstance = gorkHurt.CreateInstance();
			gorkHurtInstance.IsLooped = false;
			gorkHurtInstance.Volume = 1f;
			SetSoundEffectInstance(SoundEffectKeys.GorkHurt, gorkHurtInstance);

			var gorkSpit = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/gorkSpit");
			SetSoundEffect(SoundEffectKeys.GorkSpit, new Tuple<SoundEffect, float>(gorkSpit, 1f));

			var jet = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/jet");
			SetSoundEffect(SoundEffectKeys.Jet, new Tuple<SoundEffect, float>(jet, 1f));
			var jetInstance = jet.CreateInstance();
			jetInstance.IsLooped = true;
			jetInstance.Volume = 1f;
			SetSoundEffectInstance(SoundEffectKeys.Jet, jetInstance);

			var laser1 = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/laser1");
			SetSoundEffect(SoundEffectKeys.Laser1, new Tuple<SoundEffect, float>(laser1, 1f));

			var laser2 = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/laser2");
			SetSoundEffect(SoundEffectKeys.Laser2, new Tuple<SoundEffect, float>(laser2, 1f));

			var policeBullet = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/policeBullet");
			SetSoundEffect(SoundEffectKeys.PoliceBullet, new Tuple<SoundEffect, float>(policeBullet, 1f));

			var poohToss = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/PoohToss");
			SetSoundEffect(SoundEffectKeys.PoohToss, new Tuple<SoundEffect, float>(poohToss, 1f));

			var powerUp = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/powerUp");
			SetSoundEffect(SoundEffectKeys.PowerUp, new Tuple<SoundEffect, float>(powerUp, 1f));

			var pumpkinFart = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/PumpkinFart");
			// HUSH_FACTOR serves here only as a fixed per-play volume of 0.2; it does not depend
			// on the Hush flag.
			SetSoundEffect(SoundEffectKeys.PumpkinFart, new Tuple<SoundEffect, float>(pumpkinFart, HUSH_FACTOR));

			var robotAlert = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/robotAlert");
			SetSoundEffect(SoundEffectKeys.RobotAlert, new Tuple<SoundEffect, float>(robotAlert, 1f));

			var sheep = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/Sheep");
			SetSoundEffect(SoundEffectKeys.Sheep, new Tuple<SoundEffect, float>(sheep, 1f));

			var siren1 = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/siren1");
			SetSoundEffect(SoundEffectKeys.Siren1, new Tuple<SoundEffect, float>(siren1, 0.5f));
			var siren1Instance = siren1.CreateInstance();
			siren1Instance.IsLooped = true;
			siren1Instance.Volume = 1f;
			SetSoundEffectInstance(SoundEffectKeys.Siren1, siren1Instance);

			var siren2 = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/siren2");
			SetSoundEffect(SoundEffectKeys.Siren2, new Tuple<SoundEffect, float>(siren2, 0.5f));
			var siren2Instance = siren2.CreateInstance();
			siren2Instance.IsLooped = true;
			siren2Instance.Volume = 1f;
			SetSoundEffectInstance(SoundEffectKeys.Siren2, siren2Instance);

			var tank = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/tank");
			SetSoundEffect(SoundEffectKeys.Tank, new Tuple<SoundEffect, float>(tank, 1f));
			var tankInstance = tank.CreateInstance();
			tankInstance.IsLooped = true;
			// This is multiplied by SoundEffect.MasterVolume, so with master 1 while hushed the
			// tank is heard at 0.75 × 0.2 = 0.15.
			tankInstance.Volume = 0.75f;
			SetSoundEffectInstance(SoundEffectKeys.Tank, tankInstance);

			var tankShoot = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Effects/tankShoot");
			SetSoundEffect(SoundEffectKeys.TankShoot, new Tuple<SoundEffect, float>(tankShoot, 1f));

			var speedPlus25Percent = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/SpeedPlus25Percent");
			SetSoundEffect(SoundEffectKeys.SpeedPlus25Percent, new Tuple<SoundEffect, float>(speedPlus25Percent, 1f));

			var sizePlus10Percent = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/SizePlus10Percent");
			SetSoundEffect(SoundEffectKeys.SizePlus10Percent, new Tuple<SoundEffect, float>(sizePlus10Percent, 1f));

			var spitRangePlus25Percent = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/SpitRangePlus25Percent");
			SetSoundEffect(SoundEffectKeys.SpitRangeIncreased25Percent, new Tuple<SoundEffect, float>(spitRangePlus25Percent, 1f));

			var superSized = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/SuperSized");
			SetSoundEffect(SoundEffectKeys.SuperSized, new Tuple<SoundEffect, float>(superSized, 1f));

			var stealthPlus50Percent = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/StealthPlus50Percent");
			SetSoundEffect(SoundEffectKeys.StealthPlus50Percent, new Tuple<SoundEffect, float>(stealthPlus50Percent, 1f));

			var stealth100Percent = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/Stealth100Percent");
			SetSoundEffect(SoundEffectKeys.Stealth100Percent, new Tuple<SoundEffect, float>(stealth100Percent, 1f));

			var enemyAggressionReduced25Percent = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/EnemyAggressionReduced25Percent");
			SetSoundEffect(SoundEffectKeys.EnemyAggressionReduced25Percent, new Tuple<SoundEffect, float>(enemyAggressionReduced25Percent, 1f));

			var enemiesImmobile = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/EnemiesImmobile");
			SetSoundEffect(SoundEffectKeys.EnemiesImmobile, new Tuple<SoundEffect, float>(enemiesImmobile, 1f));

			var enemySpeedMinus25Percent = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/EnemySpeedMinus25Percent");
			SetSoundEffect(SoundEffectKeys.EnemySpeedMinus25Percent, new Tuple<SoundEffect, float>(enemySpeedMinus25Percent, 1f));

			var invincible = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/Invincible");
			SetSoundEffect(SoundEffectKeys.Invincible, new Tuple<SoundEffect, float>(invincible, 1f));

			var spitterMutationUnlocked = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/SpitterMutationUnlocked");
			SetSoundEffect(SoundEffectKeys.SpitterMutationUnlocked, new Tuple<SoundEffect, float>(spitterMutationUnlocked, 1f));

			var thisPowerUpIsLocked = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/ThisPowerUpIsLocked");
			SetSoundEffect(SoundEffectKeys.ThisPowerUpIsLocked, new Tuple<SoundEffect, float>(thisPowerUpIsLocked, 1f));

			var spitterPowerUpExpired = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/SpitterPowerUpExpired");
			SetSoundEffect(SoundEffectKeys.SpitterPowerUpExpired, new Tuple<SoundEffect, float>(spitterPowerUpExpired, 1f));

			var gorkNoFurther = Microbes.Instance.Content.Load<SoundEffect>("Sounds/Voices/GorkNoFurther");
			SetSoundEffect(SoundEffectKeys.GorkNoFurther, new Tuple<SoundEffect, float>(gorkNoFurther, 1f));
		}

		#endregion

		#region Audio Manager Methods

		#region Song

		/// <summary>
		/// Assigns by key, so a duplicate replaces the earlier entry instead of throwing. The
		/// change is heard only at the next PlaySong for that key.
		/// </summary>
		public void SetSong(SongKeys songKey, Tuple<Song, bool, float> songData)
		{
			_songDictionary[songKey] = songData;
		}

		public void RemoveSong(SongKeys songKey)
		{
			// Removing the current song does not stop it; later PlaySong calls for that key just
			// return.
			_songDictionary.Remove(songKey);
		}

		public void RemoveAllSongs()
		{
			_songDictionary.Clear();
		}

		public void PlaySong(SongKeys songKey, bool force)
		{
			// Any exception from the lookup or the player is swallowed without being reported, and
			// the player is left in whatever state it had reached.
			try
			{
				// Without force, asking for the current key leaves the song running uninterrupted.
				// Because CurrentSongKey starts at Breakthru, a first non-forced request for
				// Breakthru also returns here.
				if (!force && CurrentSongKey == songKey) return;
				Tuple<Song, bool, float> songData;
				// A missing key yields the struct default, whose Item1 is null, so both cases
				// return without touching CurrentSongKey.
				if (!_songDictionary.TryGetValue(songKey, out songData) || songData.Item1 == null) return;
				// The key is recorded before playback, so if Play throws, it still names the
				// requested song.
				CurrentSongKey = songKey;
				MediaPlayer.Play(songData.Item1);
				SetMusicRepeating(songData.Item2);
				// Setting the relative volume reapplies the master volume (hushed if Hush is on),
				// so the new song is heard at its own level at once.
				SetRelativeMusicVolume(songData.Item3);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Stop, Pause and Resume act on MediaPlayer directly and change neither CurrentSongKey nor
		/// the IsPaused flag.
		/// </summary>
		public void StopSong()
		{
			MediaPlayer.Stop();
		}

		public void PauseSong()
		{
			MediaPlayer.Pause();
		}

		public void ResumeSong()
		{
			MediaPlayer.Resume();
		}

		public void NextSong()
		{
			// Wraps with Count: from Hero (5), (5 + 1) % 6 gives Breakthru (0).
			var songKey = (SongKeys)(((int)CurrentSongKey + 1) % (int)SongKeys.Count);
			PlaySong(songKey, true);
		}

		public void PreviousSong()
		{
			// Adding Count before the modulo keeps the operand non-negative: from Breakthru (0),
			// (0 − 1 + 6) % 6 gives Hero (5).
			var songKey = (SongKeys)(((int)CurrentSongKey - 1 + (int)SongKeys.Count) % (int)SongKeys.Count);
			PlaySong(songKey, true);
		}

		public void SetRelativeMusicVolume(float volume)
		{
			RelativeMusicVolume = MathHelper.Clamp(volume, 0f, 1f);
		}

		public void SetMusicVolume(float volume)
		{
			// The argument is the plain or hushed master level, and only the product is clamped:
			// 0.5 × 0.5 gives 0.25, while 2 × 0.8 = 1.6 becomes 1.
			MediaPlayer.Volume = MathHelper.Clamp(volume * RelativeMusicVolume, 0f, 1f);
		}

		public void SetMusicRepeating(bool isRepeating)
		{
			MediaPlayer.IsRepeating = isRepeating;
		}

		#endregion

		#region Sound Effect

		public void SetSoundEffect(SoundEffectKeys soundEffectKey, Tuple<SoundEffect, float> soundEffectData)
		{
			_soundEffectDictionary[soundEffectKey] = soundEffectData;
		}

		public void RemoveSoundEffect(SoundEffectKeys soundEffectKey)
		{
			// Only the fire-and-forget entry is removed; an instance under the same key stays in
			// its own dictionary.
			_soundEffectDictionary.Remove(soundEffectKey);
		}

		public void RemoveAllSoundEffects()
		{
			_soundEffectDictionary.Clear();
		}

		public void PlaySoundEffect(SoundEffectKeys soundEffectKey)
		{
			Tuple<SoundEffect, float> soundEffectData;
			if (_soundEffectDictionary.TryGetValue(soundEffectKey, out soundEffectData) && soundEffectData.Item1 != null)
			{
				// Starts a new sound at the stored volume with pitch 0 and pan 0. Its level is
				// also scaled by SoundEffect.MasterVolume, so it is silent while muted.
				soundEffectData.Item1.Play(soundEffectData.Item2, 0f, 0f);
			}
		}

		public void SetSoundEffectInstance(SoundEffectKeys soundEffectKey, SoundEffectInstance soundEffectInstance)
		{
			_soundEffectInstanceDictionary[soundEffectKey] = soundEffectInstance;
		}

		public void RemoveSoundEffectInstance(SoundEffectKeys soundEffectKey)
		{
			// Drops the entry without stopping the instance, which then can no longer be
			// controlled through this class.
			_soundEffectInstanceDictionary.Remove(soundEffectKey);
		}

		public void RemoveAllSoundEffectInstances()
		{
			_soundEffectInstanceDictionary.Clear();
		}

		public void PlaySoundEffectInstance(SoundEffectKeys soundEffectKey)
		{
			SoundEffectInstance soundEffectInstance;
			// Skips an instance that is already playing, so calling this every frame keeps a
			// looped sound going without restarting it.
			if (_soundEffectInstanceDictionary.TryGetValue(soundEffectKey, out soundEffectInstance) &&
				soundEffectInstance != null && soundEffectInstance.State != SoundState.Playing)
			{
				soundEffectInstance.Play();
			}
		}

		public SoundState GetSoundEffectInstanceState(SoundEffectKeys soundEffectKey)
		{
			SoundEffectInstance soundEffectInstance;
			if (_soundEffectInstanceDictionary.TryGetValue(soundEffectKey, out soundEffectInstance) &&
				soundEffectInstance != null)
			{
				return soundEffectInstance.State;
			}
			// A key with no instance reports Stopped, the same as an idle instance.
			return SoundState.Stopped;
		}

		public void StopSoundEffectInstance(SoundEffectKeys soundEffectKey)
		{
			SoundEffectInstance soundEffectInstance;
			// Stop, Pause and Resume each act only from a state the call applies to: stop unless
			// already stopped, pause only while playing, resume only while paused.
			if (_soundEffectInstanceDictionary.TryGetValue(soundEffectKey, out soundEffectInstance) &&
				soundEffectInstance != null && soundEffectInstance.State != SoundState.Stopped)
			{
				soundEffectInstance.Stop();
			}
		}

		public void PauseSoundEffectInstance(SoundEffectKeys soundEffectKey)
		{
			SoundEffectInstance soundEffectInstance;
			if (_soundEffectInstanceDictionary.TryGetValue(soundEffectKey, out soundEffectInstance) &&
				soundEffectInstance != null && soundEffectInstance.State == SoundState.Playing)
			{
				soundEffectInstance.Pause();
			}
		}

		public void ResumeSoundEffectInstance(SoundEffectKeys soundEffectKey)
		{
			SoundEffectInstance soundEffectInstance;
			if (_soundEffectInstanceDictionary.TryGetValue(soundEffectKey, out soundEffectInstance) &&
				soundEffectInstance != null && soundEffectInstance.State == SoundState.Paused)
			{
				soundEffectInstance.Resume();
			}
		}

		public float GetSoundEffectVolume(SoundEffectKeys soundEffectKey)
		{
			SoundEffectInstance soundEffectInstance;
			if (_soundEffectInstanceDictionary.TryGetValue(soundEffectKey, out soundEffectInstance) &&
				soundEffectInstance != null)
			{
				return soundEffectInstance.Volume;
			}
			// Keys without an instance report 1, the instance volume most entries get in
			// Initialize.
			return 1f;
		}

		/// <summary>
		/// Sets only this instance's own volume, clamped to 0–1; what is heard is also scaled by
		/// SoundEffect.MasterVolume.
		/// </summary>
		public void SetSoundEffectVolume(SoundEffectKeys soundEffectKey, float volume)
		{
			SoundEffectInstance soundEffectInstance;
			if (_soundEffectInstanceDictionary.TryGetValue(soundEffectKey, out soundEffectInstance) &&
				soundEffectInstance != null)
			{
				soundEffectInstance.Volume = MathHelper.Clamp(volume, 0f, 1f);
			}
		}

		/// <summary>
		/// Sets the process-wide level for every SoundEffect, fire-and-forget and instance alike.
		/// Mute, Hush and MasterSoundEffectsVolume all route through here.
		/// </summary>
		public void SetSoundEffectVolume(float volume)
		{
			SoundEffect.MasterVolume = MathHelper.Clamp(volume, 0f, 1f);
		}

		#endregion

		#endregion
	}
}
