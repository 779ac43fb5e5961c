/*
 * Plays named sound effects loaded through its own ContentManager under the "sounds" subfolder. It
 * keeps one SoundEffectInstance per name, so replaying a name restarts that instance rather than
 * stacking copies. Loaded effects are cached in _loadedSounds, and live instances in
 * _playingSounds. While the game is deactivated, the play, pause, resume and stop calls are stored
 * as closures and replayed in order when the game is activated again. With IsEnabled false, those
 * calls do nothing and aren't queued. Initialize must run before any playback, because it creates
 * the content manager.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine.Tools;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Ixrivan.Engine.Services
{
	public class SoundService : GameComponent
	{
		private ContentManager _contentManager;

		private readonly Dictionary<string, SoundEffect> _loadedSounds = new Dictionary<string, SoundEffect>();

		/// <summary>
		/// Using this dictionary because playing same sounds (several aliens hit same sound, for example) leads to crash 
		/// </summary>
		private readonly Dictionary<string, SoundEffectInstance> _playingSounds = new Dictionary<string, SoundEffectInstance>();

		private readonly ILogger _logger;
		/// <summary>
		/// Set by the Deactivated handler and cleared by the Activated handler; it decides whether
		/// calls run now or wait in the queue.
		/// </summary>
		private bool _isGameInactive;

		/// <summary>
		/// Desired, but not performed operations when the game was inactive (becayse of the restrictions)/
		/// </summary>
		private readonly List<Action> _queuedActions = new List<Action>();

		public event Action IOSEndInterruption = () => { };


		/// <summary>
		/// Points to the most recently constructed service and is cleared on dispose.
		/// </summary>
		public static SoundService Instance { get; private set; }

		public bool IsEnabled { get; set; }

		public SoundService(Game game) : base(game)
		{
			// Turns off per-frame updates for this component; all of its work happens through
			// direct calls and game events.
			Enabled = false;
			Instance = this;
			IsEnabled = true;
			_logger = LoggingService.GetLogger<SoundService>();
		}

		public override void Initialize()
		{
			_contentManager = new ContentManager(Game.Services, Game.Content.RootDirectory + "/sounds");

			Game.Deactivated += _GameDeactivated;
			Game.Activated += _GameActivated;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				UnloadAll();

				Game.Deactivated -= _GameDeactivated;
				Game.Activated -= _GameActivated;

				Instance = null;
			}

			base.Dispose(disposing);
		}

		public void UnloadAll()
		{
			// Each instance is stopped and disposed before the map is cleared. Unload then
			// releases the loaded assets, and clearing the cache makes the next PlaySound load
			// them again.
			foreach(var kvp in _playingSounds)
			{
				kvp.Value.Stop();
				kvp.Value.Dispose();
			}
			_playingSounds.Clear();
			_contentManager.Unload();
			_loadedSounds.Clear();
		}

		public void PlaySound(string name, bool isLooped = false)
		{
			if(!IsEnabled)
				return;

			if(_isGameInactive)
			{
				// The closure runs PlaySound again on activation, so IsEnabled is checked a second
				// time at that point.
				_queuedActions.Add(() => PlaySound(name, isLooped));
				return;
			}
			try
			{
				SoundEffectInstance sei;
				// Stop then Play restarts an existing instance from the start; isLooped is applied
				// only when an instance is first created.
				if(_playingSounds.TryGetValue(name, out sei))
				{
					sei.Stop();
					sei.Play();
				}
				else
				{
					var sound = _GetSound(name);
					bool needPlayManually = false;
					// A name that isn't cached is loaded now, and the flag marks this first load
					// for the Android delay below.
					if(sound == null)
					{
						sound = LoadSound(name);
						needPlayManually = true;
					}
					if(sound == null)
						return;
					sei = sound.CreateInstance();
					sei.IsLooped = isLooped;
					// The instance is registered before playback starts so that pause, stop, pitch
					// and volume calls can find it during the delay.
					_playingSounds[name] = sei;
					// On android a sound played the first time is not loaded yet and starts after some delay,
					// so it is played a bit later
					if(needPlayManually && Platform.IsAndroid)
					{
						var ses = sei;
						// On Android, playback after a first load is put off by 200 ms through the
						// scheduler.
						GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(200), () =>
						{
							// StopSound, StopAll or UnloadAll may have disposed the instance
							// during the delay; in that case it isn't played.
							if(!ses.IsDisposed)
							{
								ses.Play();
							}
						});
					}
					else
						sei.Play();
				}
			}
			catch(Exception e)
			{
				// Load and playback failures end here; the logger writes them only while
				// LoggingService is enabled.
				_logger.Log("Sound can not be played because of: {0}", e.ToString());
			}
		}

		public void PauseSound(string name)
		{
			if(!IsEnabled)
				return;

			if(_isGameInactive)
			{
				_queuedActions.Add(() => PauseSound(name));
				return;
			}
			SoundEffectInstance sei;
			if(_playingSounds.TryGetValue(name, out sei))
			{
				// Pausing keeps the instance in the map, so ResumeSound or ResumeAll can continue
				// it.
				sei.Pause();
			}
		}

		public void ResumeSound(string name)
		{
			if(!IsEnabled)
				return;

			if(_isGameInactive)
			{
				_queuedActions.Add(() => ResumeSound(name));
				return;
			}
			SoundEffectInstance sei;
			if(_playingSounds.TryGetValue(name, out sei))
			{
				sei.Resume();
			}
		}

		public void StopSound(string name)
		{
			if(!IsEnabled)
				return;

			if(_isGameInactive)
			{
				_queuedActions.Add(() => StopSound(name));
				return;
			}
			SoundEffectInstance sei;
			if(_playingSounds.TryGetValue(name, out sei))
			{
				sei.Stop();
				sei.Dispose();
				// Removing the entry makes the next PlaySound create a new instance from the
				// cached effect.
				_playingSounds.Remove(name);
			}
		}

		public void ResumeAll()
		{
			if(!IsEnabled)
				return;

			if(_isGameInactive)
			{
				_queuedActions.Add(ResumeAll);
				return;
			}

			foreach(var kvp in _playingSounds)
			{
				kvp.Value.Resume();
			}
		}

		public void PauseAll()
		{
			if(!IsEnabled)
				return;

			if(_isGameInactive)
			{
				_queuedActions.Add(PauseAll);
				return;
			}

			foreach(var kvp in _playingSounds)
			{
				kvp.Value.Pause();
			}
		}

		public void StopAll()
		{
			if(!IsEnabled)
				return;

			if(_isGameInactive)
			{
				_queuedActions.Add(StopAll);
				return;
			}

			foreach(var kvp in _playingSounds)
			{
				kvp.Value.Stop();
				kvp.Value.Dispose();
			}
			_playingSounds.Clear();
		}

		/// <summary>
		/// Sets the sound pitch: Pitch 1 - normal. Higher values - sound pitched up.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="pitch"></param>
		public void SetSoundPitch(string name, float pitch)
		{
			// Pitch and volume setters skip the IsEnabled and inactive checks, and they affect
			// only names that currently have an instance.
			SoundEffectInstance sei;
			if(_playingSounds.TryGetValue(name, out sei))
			{
				sei.Pitch = pitch;
			}
		}

		public void SetSoundVolume(string name, float volume)
		{
			SoundEffectInstance sei;
			if(_playingSounds.TryGetValue(name, out sei))
			{
				sei.Volume = volume;
			}
		}

		public float GetSoundPitch(string name)
		{
			SoundEffectInstance sei;
			if(_playingSounds.TryGetValue(name, out sei))
			{
				return sei.Pitch;
			}
			// Returns 0 for a name with no live instance.
			return 0f;
		}

		public float GetSoundVolume(string name)
		{
			SoundEffectInstance sei;
			if(_playingSounds.TryGetValue(name, out sei))
			{
				return sei.Volume;
			}
			return 0f;
		}

		private SoundEffect _GetSound(string name)
		{
			SoundEffect sound;
			if(_loadedSounds.TryGetValue(name, out sound))
			{
				return sound;
			}
			return null;
		}

		/// <summary>
		/// Loads the/creates sound inntance. Usefull when need time to be know in advance
		/// </summary>
		/// <param name="name">Name.</param>
		public SoundEffect LoadSound(string name)
		{
			var sound = _contentManager.Load<SoundEffect>(name);
			if(sound == null)
				return null;
			_loadedSounds[name] = sound;
			return sound;
		}

		/// <summary>
		/// Gets the duration of the whole sound. Would not be a right value if the sound was pitched/scratched
		/// </summary>
		/// <returns>The sound duration.</returns>
		/// <param name="name">Name.</param>
		public TimeSpan GetSoundDuration(string name)
		{
			// Only sounds already loaded report a duration; an unloaded name returns zero and
			// isn't loaded here.
			var sound = _GetSound(name);
			if(sound == null)
				return TimeSpan.Zero;
			return sound.Duration;
		}


		private void _GameDeactivated(object sender, EventArgs args)
		{
			_logger.Log("_GameDeactivated");
			_isGameInactive = true;
		}

		private void _GameActivated(object sender, EventArgs args)
		{
			_logger.Log("Game activated");
			_isGameInactive = false;
			// The flag is cleared first, so the replayed calls run at once instead of being queued
			// again; the list is then emptied.
			foreach(var action in _queuedActions)
			{
				action.Invoke();
			}
			_queuedActions.Clear();
		}
	}
}
