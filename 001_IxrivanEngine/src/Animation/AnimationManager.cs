/*
 * Runs AnimationPlayers once per frame as a MonoGame GameComponent. The Play calls queue a player
 * in _playersToAdd. Update then moves queued players into _players, steps each one by the frame's
 * elapsed game time, and drops every player whose Update returned true. Players are never changed
 * in _players while it is being enumerated: new ones wait in the add queue and finished ones in
 * the remove list until the loop ends.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Animation
{
    public class AnimationManager : GameComponent
    {
        private readonly List<AnimationPlayerBase> _playersToAdd = new List<AnimationPlayerBase>();
        private readonly List<AnimationPlayerBase> _players = new List<AnimationPlayerBase>();
        private readonly List<AnimationPlayerBase> _playersToRemove = new List<AnimationPlayerBase>();

        public AnimationManager(Game game)
            : base(game)
        { }

        /// <summary>
        /// Restarts the player. It is queued only when it is not already queued, and Update merges it
        /// only when it is not already running, so a player is never updated twice in one frame.
        /// </summary>
        public void Play(AnimationPlayerBase player)
        {
            player.Reset();
            if (!_playersToAdd.Contains(player))
            {
                _AddPlayerToAdd(player);
            }
        }

        /// <summary>
        /// Each generic overload wraps the animation in a new player, queues it and returns it, so
        /// the caller can pause it, stop it or subscribe to its events.
        /// </summary>
        public AnimationPlayer<T> Play<T>(AnimationBase<T> animation, T initialValue, Action<T> setFunction)
        {
            var player = new AnimationPlayer<T>(animation, setFunction, initialValue);
            _AddPlayerToAdd(player);
            return player;
        }

        public AnimationPlayer<T> Play<T>(AnimationBase<T> animation, Action<T> setFunction)
        {
            var player = new AnimationPlayer<T>(animation, setFunction);
            _AddPlayerToAdd(player);
            return player;
        }

        public AnimationPlayer<T> Play<T>(AnimationBase<T> animation, T intialValue, Action<T> setFunction, Action postPlaybackAction)
        {
            var player = new AnimationPlayer<T>(animation, setFunction, intialValue, postPlaybackAction);
            _AddPlayerToAdd(player);
            return player;
        }

        public AnimationPlayer<T> Play<T>(AnimationBase<T> animation, Action<T> setFunction, Action postPlaybackAction)
        {
            var player = new AnimationPlayer<T>(animation, setFunction, postPlaybackAction);
            _AddPlayerToAdd(player);
            return player;
        }

        /// <summary>
        /// The zero-time Update sends the animation's value at time zero through the set function
        /// at once, so the target shows its start value before the first frame. Its result is
        /// ignored here.
        /// </summary>
        void _AddPlayerToAdd(AnimationPlayerBase player)
        {
            _playersToAdd.Add(player);
            player.Update(TimeSpan.Zero);
        }

        public override void Update(GameTime gameTime)
        {
            foreach (var playerToAdd in _playersToAdd)
            {
                if (!_players.Contains(playerToAdd))
                {
                    _players.Add(playerToAdd);
                }
            }
            _playersToAdd.Clear();
            // Iterating a copy means _players can change during the loop without breaking it, for
            // example when a player's callback calls StopAllAnimations. The Contains check then
            // skips any player cleared during this frame.
            foreach (var player in _players.ToArray())
            {
                if (!_players.Contains(player))
                {
                    continue;
                }
                var result = player.Update(gameTime.ElapsedGameTime);
                if (result)
                {
                    _playersToRemove.Add(player);
                }
            }
            foreach (var playerToRemove in _playersToRemove)
            {
                _players.Remove(playerToRemove);
            }
            _playersToRemove.Clear();
        }

        /// <summary>
        /// Running players are dropped without a Stopped or Finished callback. Players still in
        /// _playersToAdd are kept and start on the next Update.
        /// </summary>
        public void StopAllAnimations()
        {
            _players.Clear();
            _playersToRemove.Clear();
        }
    }
}
