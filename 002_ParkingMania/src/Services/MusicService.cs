/*
 * Plays looping gameplay music through MediaPlayer, stepping through a shuffled list of seven song
 * asset names, and gates playback on the music preference. Game-requested Pause and Resume set
 * _isPausedByGame. While that flag is set, the internal resume paths keep the music paused.
 * Deactivating the app pauses the music internally. Activating it reshuffles the list and starts a
 * one-second scheduler entry that retries the resume until one attempt succeeds. StopMusic,
 * _PauseInternal and the activation handler terminate any running retry entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixrivan.Engine.Services.Schedule;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using Ixrivan.Engine;

namespace ParkingMania.Services
{
	public class MusicService : GameComponent
	{
		public static MusicService Instance { get; private set; }

		private const string MUSIC_TEMPLATE_NAME = "sounds/music/gameplay_theme";
		private const int SONGS_COUNT = 7;

		private Song _currentMusic;
		private string _musicName;

		private List<string> _musicList;
		private int _musicListIndex;

		private ScheduleEntry _retryResumeTimer;
		private bool _isPausedByGame;

		/// <summary>
		/// The getter advances before returning and wraps to 0, so the first call yields 1. With 7
		/// songs, the index after 6 is 0.
		/// </summary>
		private int NextMusicIndex
		{
			get
			{
				if (++_musicListIndex >= _musicList.Count)
					_musicListIndex = 0;
				return _musicListIndex;
			}
		}

		public MusicService(Game game)
			: base(game)
		{
			Enabled = false;
			Instance = this;
		}

		public override void Initialize()
		{
			Game.Activated += _GameActivated;
			Game.Deactivated += _GameDeactivated;

			_CreateMusicList();
			_ShuffleMusicList();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Game.Activated -= _GameActivated;
				Game.Deactivated -= _GameDeactivated;

				StopMusic();

				Instance = null;
			}
			base.Dispose(disposing);
		}

		void _CreateMusicList()
		{
			_musicList = new List<string>();
			for (int i = 0; i < SONGS_COUNT; i++)
				_musicList.Add(MUSIC_TEMPLATE_NAME + (i + 1));
			_musicListIndex = 0;
		}

		void _ShuffleMusicList()
		{
			// Fisher–Yates shuffle: walking n down from the last slot, each slot swaps with a
			// random slot k in the range 0..n.
			Random rng = new Random();
			int n = _musicList.Count;
			while (n > 1)
			{
				n--;
				int k = rng.Next(n + 1);
				string value = _musicList[k];
				_musicList[k] = _musicList[n];
				_musicList[n] = value;
			}
		}

		/// <summary>
		/// Play the next game music from the shuffled list.
		/// </summary>
		public void PlayNextGameplayMusic()
		{
			PlayMusic(_musicList[NextMusicIndex]);
		}

		public void PlayMusic(string name)
		{
			StopMusic();
			
			// Nothing loads when music is off or when MediaPlayer still reports Playing after
			// StopMusic.
			if (DataService.Instance.Preferences.MusicEnabled && MediaPlayer.State != MediaState.Playing)
			{
				_musicName = name;
				// Repeating makes one song loop until another play or stop.
				MediaPlayer.IsRepeating = true;
				_currentMusic = Game.Content.Load<Song>(_musicName);
				MediaPlayer.Play(_currentMusic);
				if (!_CanPlayMusic())
					_PauseInternal();
				// Clears any earlier game pause so the new song can be resumed after the app is
				// deactivated and reactivated.
				_isPausedByGame = false;
			}
		}

		public void StopMusic()
		{
			if (_currentMusic != null)
				MediaPlayer.Stop();
			if (_retryResumeTimer != null)
				_retryResumeTimer.Terminate();
		}

		public bool IsPlaying
		{
            get
            {
                return _currentMusic != null && MediaPlayer.State == MediaState.Playing;
            }
		}

		public void Pause()
		{
			_isPausedByGame = true;
			_PauseInternal();
		}

		public bool Resume()
		{
			_isPausedByGame = false;
			return _ResumeInternal();
		}

		private void _PauseInternal()
		{
			if (_currentMusic != null && DataService.Instance.Preferences.MusicEnabled && MediaPlayer.State == MediaState.Playing)
				MediaPlayer.Pause();
			if (_retryResumeTimer != null)
				_retryResumeTimer.Terminate();
		}

		private bool _ResumeInternal()
		{
			// A game pause takes priority, so the activation retries cannot resume music the game
			// paused.
			if (_isPausedByGame)
				return false;
			if (_currentMusic != null && DataService.Instance.Preferences.MusicEnabled && MediaPlayer.State == MediaState.Paused)
				return _TryResume();
			// Returns true when there is nothing to resume (no song, music off, or the player not
			// paused). A retry treats that as done.
			return true;
		}

		private bool _TryResume()
		{
			if (_CanPlayMusic())
			{
				MediaPlayer.Resume();
				return true;
			}
			return false;
		}

		public string MusicName
		{
			get
			{
				// Returns an empty string whenever our song is not actively playing.
				if (!IsPlaying)
					return "";
				return _musicName;
			}
		}

		private void _GameActivated(object sender, EventArgs args)
		{
			_ShuffleMusicList();

			if (_retryResumeTimer != null)
				_retryResumeTimer.Terminate();
			// The previous retry entry is terminated first, so at most one retry timer stays live
			// at a time.
			_retryResumeTimer = GE.SchedulerService.CallEach(TimeSpan.FromSeconds(1), 3, _RetryResume);
		}

		private void _GameDeactivated(object sender, EventArgs args)
		{
			if (_retryResumeTimer != null)
				_retryResumeTimer.Terminate();
			_PauseInternal();
		}

		private void _RetryResume()
		{
			// Acts only while the player is paused. Otherwise the tick does nothing and the entry
			// keeps running.
			if (MediaPlayer.State == MediaState.Paused)
			{
				bool result = _ResumeInternal();
				Trace.WriteLine("MusicService._RetryResume: " + (result ? "success" : "FAILED"));
				// Stops retrying after a success. A failure, such as a game pause, leaves the
				// remaining ticks to try again.
				if (result && _retryResumeTimer != null)
					_retryResumeTimer.Terminate();
			}
		}

        public static void UpdateIOSAudioCategory()
        {
        }

		private bool _CanPlayMusic()
		{
            bool canPlayMusic = true;

			Trace.WriteLineIf(!canPlayMusic, "MusicService: can not play music");
			return canPlayMusic;
		}

		private void _OnIOSEndInterruption()
		{
			Trace.WriteLine("MusicService._OnIOSEndInterruption");
			GE.SchedulerService.CallAfter(TimeSpan.Zero, delegate()
				{
					_ResumeInternal();
				});
		}
	}
}
