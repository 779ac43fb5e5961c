/*
 * Plays named sound effects loaded from the sounds content folder, keeping at most one instance
 * per name. Loaded effects are cached and instances are stored by name, so play, pause, resume and
 * stop all address a sound by that name. While the game is deactivated, control calls are queued
 * as closures. They are replayed in order once the game is active again and no interruption is
 * pending. Pitch, volume and duration calls act immediately and are never queued.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Ixrivan.Engine;

namespace ParkingMania.Services
{
    public class SoundService : GameComponent
    {
        private ContentManager _contentManager;

        /// <summary>
        /// Cache of loaded effects by name. LoadSound fills it and UnloadAll clears it, after which
        /// sounds are loaded again on next use.
        /// </summary>
        private readonly Dictionary<string, SoundEffect> _loadedSounds = new Dictionary<string, SoundEffect>();
        /// <summary>
        /// Holds one instance per sound name. An entry stays after playback ends and is removed
        /// only by StopSound, StopAll or UnloadAll.
        /// </summary>
        private Dictionary<string, SoundEffectInstance> _playingSounds = new Dictionary<string, SoundEffectInstance>();

        private bool _isGameInactive;
        /// <summary>
        /// Calls made while the game is inactive; _ResumeContext replays and then clears them.
        /// </summary>
        private List<Action> _queuedActions = new List<Action>();

        private bool _isInterruption;
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action IOSEndInterruption = () => {};

        public static SoundService Instance { get; private set; }

        /// <summary>
        /// When false, every control call returns at once and nothing is queued. Queued calls check
        /// it again when replayed.
        /// </summary>
        public bool IsEnabled { get; set; }


        public SoundService(Game game)
            : base(game)
        {
            Enabled = false;

            Instance = this;

            IsEnabled = true;
        }

        public override void Initialize()
        {
            // Sound names are resolved relative to this folder. This manager is a separate
            // instance from the game's own, so Unload here drops only sounds.
            _contentManager = new ContentManager(Game.Services, Game.Content.RootDirectory + "/sounds");

            Game.Deactivated += _GameDeactivated;
            Game.Activated += _GameActivated;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose runs UnloadAll before detaching the handlers.
                UnloadAll();

                Game.Deactivated -= _GameDeactivated;
                Game.Activated -= _GameActivated;
                
                Instance = null;
            }

            base.Dispose(disposing);
        }

        public void UnloadAll()
        {
            // Instances are stopped and disposed before the content manager unloads the effects
            // they came from. Clearing the cache afterwards stops disposed effects from being
            // handed out again.
            foreach (var kvp in _playingSounds)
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
            if (!IsEnabled)
            {
                return;
            }

            if (_isGameInactive)
            {
                // The closure captures the arguments. On replay _isGameInactive is false, so the
                // call runs instead of being queued again.
                _queuedActions.Add(() => { PlaySound(name, isLooped); });
                return;
            }

            SoundEffectInstance sei;
            // An existing instance is restarted from the beginning. Its IsLooped setting stays as
            // first created, and the isLooped argument is ignored.
            if (_playingSounds.TryGetValue(name, out sei))
            {
                sei.Stop();
                sei.Play();
                return;
            }

            SoundEffect se = _GetSound(name);
            bool needDelay = false;
            // Not cached yet: load it now and remember that it was loaded in this call.
            if (se == null)
            {
                se = LoadSound(name);
                needDelay = true;
            }
            if (se == null)
            {
                return;
            }

            sei = se.CreateInstance();
            sei.IsLooped = isLooped;
            // Registered before playing, so stop or pause calls during the Android delay below
            // find it.
            _playingSounds[name] = sei;

            // On Android a freshly loaded sound starts 200 ms later. The IsDisposed check skips
            // playing when StopSound, StopAll or UnloadAll disposed the instance in the meantime.
            if (needDelay && Platform.IsAndroid)
            {
                GE.SchedulerService.CallAfter(TimeSpan.FromMilliseconds(200), () =>
                {
                    if (!sei.IsDisposed)
                    {
                        sei.Play();
                    }
                });
            }
            else
            {
                sei.Play();
            }
        }

        public void PauseSound(string name)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (_isGameInactive)
            {
                _queuedActions.Add(() => { PauseSound(name); });
                return;
            }

            SoundEffectInstance sei;
            if (_playingSounds.TryGetValue(name, out sei))
            {
                sei.Pause();
            }
        }

        public void ResumeSound(string name)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (_isGameInactive)
            {
                _queuedActions.Add(() => { ResumeSound(name); });
                return;
            }

            SoundEffectInstance sei;
            if (_playingSounds.TryGetValue(name, out sei))
            {
                sei.Resume();
            }
        }

        public void StopSound(string name)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (_isGameInactive)
            {
                _queuedActions.Add(() => { StopSound(name); });
                return;
            }

            SoundEffectInstance sei;
            if (_playingSounds.TryGetValue(name, out sei))
            {
                sei.Stop();
                // Disposed and removed, so the next PlaySound for this name creates a new
                // instance; PauseSound, by contrast, keeps the instance.
                sei.Dispose();
                _playingSounds.Remove(name);
            }
        }

        public void ResumeAll()
        {
            if (!IsEnabled)
            {
                return;
            }

            if (_isGameInactive)
            {
                // Queued as a method group, keeping its place relative to other queued calls.
                _queuedActions.Add(ResumeAll);
                return;
            }

            foreach (KeyValuePair<string, SoundEffectInstance> kvp in _playingSounds)
            {
                kvp.Value.Resume();
            }
        }

        public void PauseAll()
        {
            if (!IsEnabled)
            {
                return;
            }

            if (_isGameInactive)
            {
                _queuedActions.Add(PauseAll);
                return;
            }

            foreach (KeyValuePair<string, SoundEffectInstance> kvp in _playingSounds)
            {
                kvp.Value.Pause();
            }
        }

        public void StopAll()
        {
            if (!IsEnabled)
            {
                return;
            }

            if (_isGameInactive)
            {
                _queuedActions.Add(StopAll);
                return;
            }

            foreach (KeyValuePair<string, SoundEffectInstance> kvp in _playingSounds)
            {
                kvp.Value.Stop();
                kvp.Value.Dispose();
            }
            _playingSounds.Clear();
        }

        /// <summary>
        /// Acts immediately without the enabled or inactive checks, and does nothing when no
        /// instance exists for the name.
        /// </summary>
        public void SetSoundPitch(string name, float pitch)
        {
            SoundEffectInstance sei;
            if (_playingSounds.TryGetValue(name, out sei))
            {
                sei.Pitch = pitch;
            }
        }

        public void SetSoundVolume(string name, float volume)
        {
            SoundEffectInstance sei;
            if (_playingSounds.TryGetValue(name, out sei))
            {
                sei.Volume = volume;
            }
        }

        public float GetSoundPitch(string name)
        {
            SoundEffectInstance sei;
            if (_playingSounds.TryGetValue(name, out sei))
            {
                return sei.Pitch;
            }
            // Returns 0 for an unknown name, which cannot be told apart from a real pitch or
            // volume of 0.
            return 0f;
        }

        public float GetSoundVolume(string name)
        {
            SoundEffectInstance sei;
            if (_playingSounds.TryGetValue(name, out sei))
            {
                return sei.Volume;
            }
            return 0f;
        }


        private SoundEffect _GetSound(string name)
        {
            SoundEffect se;
            if (_loadedSounds.TryGetValue(name, out se))
            {
                return se;
            }

            return null;
        }

        public SoundEffect LoadSound(string name)
        {
            SoundEffect se = _contentManager.Load<SoundEffect>(name);
            if (se == null)
            {
                return null;
            }

            _loadedSounds[name] = se;
            return se;
        }

        /// <summary>
        /// Reads only the cache, so a sound that was never loaded reports TimeSpan.Zero instead of
        /// being loaded here.
        /// </summary>
        public TimeSpan GetSoundDuration(string name)
        {
            SoundEffect se = _GetSound(name);
            if (se == null)
            {
                return TimeSpan.Zero;
            }
            return se.Duration;
        }


        private void _GameDeactivated(object sender, EventArgs args)
        {
            Trace.WriteLine("SoundService._GameDeactivated");

            // Set before suspending, so calls arriving from now on are queued.
            _isGameInactive = true;
            _SuspendContext();
        }

        private void _GameActivated(object sender, EventArgs args)
        {
            // Activation also clears a pending interruption flag, so resuming is not blocked by an
            // interruption whose end was never reported.
            if (_isInterruption)
            {
                Trace.WriteLine("SoundService._GameActivated ending pending interruption");
                _isInterruption = false;
            }

            _isGameInactive = false;
            _ResumeContext();
        }

        private void _OnIOSBeginInterruption(object sender, EventArgs e)
        {
            Trace.WriteLine("SoundService._OnIOSBeginInterruption begin");

            // While this flag is set, _ResumeContext returns early, so queued calls wait for the
            // interruption to end even if the game is active.
            _isInterruption = true;
            _SuspendContext();

            Trace.WriteLine("SoundService._OnIOSBeginInterruption end");
        }

        private void _OnIOSEndInterruption(object sender, EventArgs e)
        {
            Trace.WriteLine("SoundService._OnIOSEndInterruption begin");

            _isInterruption = false;
            _ResumeContext();

            // Subscribers are notified after the context has resumed and any runnable queued calls
            // have run.
            IOSEndInterruption();

            Trace.WriteLine("SoundService._OnIOSEndInterruption end");
        }


        private void _SuspendContext()
        {
            Trace.WriteLine("SoundService._SuspendContext begin");

            _SetSessionActive(false);

            Trace.WriteLine("SoundService._SuspendContext end");
        }

        private void _ResumeContext()
        {
            // The game must be active and no interruption may be pending. Otherwise the queue is
            // kept for a later resume.
            if (_isGameInactive || _isInterruption)
            {
                return;
            }

            Trace.WriteLine("SoundService._ResumeContext begin");

            _SetSessionActive(true);

            // Replayed in the order queued. Example: PlaySound then StopSound for the same name
            // while inactive leaves that sound stopped and removed once the queue runs.
            foreach (Action action in _queuedActions)
            {
                action();
            }
            _queuedActions.Clear();

            Trace.WriteLine("SoundService._ResumeContext end");
        }

        private Type _GetOpenALSoundControllerType()
        {
            Type type = Type.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController, MonoGame.Framework, Version=3.1.2.0, Culture=neutral, PublicKeyToken=null");
            return type;
        }

        private object _GetOpenALSoundControllerInstance()
        {
            Type type = _GetOpenALSoundControllerType();
            object instance = type.GetProperty("GetInstance").GetValue(type, null);
            return instance;
        }

        private bool _CheckALError(string operation)
        {
            Type type = _GetOpenALSoundControllerType();
            object instance = _GetOpenALSoundControllerInstance();

            MethodInfo mi = type.GetMethod("CheckALError");
            bool hasError = (bool)mi.Invoke(instance, new object[] { operation });
            return hasError;
        }

        private void _SetSessionActive(bool isActive)
        {
        }
    }
}
