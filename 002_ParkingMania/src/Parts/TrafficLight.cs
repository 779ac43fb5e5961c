/*
 * Runs a traffic light as a timed cycle of light states and feeds the current state into drawing
 * and collision. The constructor picks one of two state lists: a looping four-step cycle for
 * single player, or a one-way red, yellow, green countdown for multiplayer. It then subscribes
 * _OnUpdated to the level model or to the global UpdateService. Each update advances _stateIndex
 * once the deadline passes and pushes the new state's lamps to TrafficLightVisual, while the
 * physics fixture asks IsGreen before each contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Components;
using Microsoft.Xna.Framework;
using ParkingMania.Model;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using FarseerPhysics;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics;
using ParkingMania.Services.Physics;

namespace ParkingMania.Parts
{
    internal class TrafficLight : PartBase
    {

        /// <summary>
        /// Raised when the multiplayer countdown reaches its last green state. It starts as an
        /// empty delegate so it can be invoked without a null check.
        /// </summary>
        public event Action MultiplayerStarted = () => {};

        /// <summary>
        /// Immutable description of one state: which lamps are lit, whether green blinks, how long
        /// the state lasts, and the flag exposed through IsFine.
        /// </summary>
        private sealed class TrafficLightState
        {
            public bool Green { get; private set; }
            public bool Yellow { get; private set; }
            public bool Red { get; private set; }
            public bool Blink { get; private set; }

            public TimeSpan CooldownMS { get; private set; }
            public bool IsFine { get; private set; }

            public TrafficLightState(bool green, bool yellow, bool red, bool blink, TimeSpan cooldownMS, bool isFine)
            {
                Green = green;
                Yellow = yellow;
                Red = red;
                Blink = blink;

                CooldownMS = cooldownMS;

                IsFine = isFine;
            }
        }

        private readonly TrafficLightPhysics _physics;
        private readonly TrafficLightVisual _visual;

        private LevelModel _levelModel;
        private List<TrafficLightState> _states;

        private int _stateIndex;
        private TimeSpan _currentTime = TimeSpan.Zero;
        /// <summary>
        /// Absolute game time of the next switch. It is advanced by each state's cooldown rather
        /// than reset from the current time, so late frames don't shift the cycle. Example: a base
        /// of 10s plus red 4s gives 14s, then green 2s gives 16s.
        /// </summary>
        private TimeSpan _nextTimeWhenSwitchState;

        private TrafficLight(TrafficLightPhysics physics, TrafficLightVisual visual, string type, LevelModel levelModel, bool isMultiplayer) : base("trafficlight")
        {
            _physics = physics;
            _physics.MainBody.FixtureList[0].BeforeCollision = _OnBeforeCollision;
            _visual = visual;
            _states = new List<TrafficLightState>();
            if (!isMultiplayer)
            {
                // Single-player loop: red for 4s (the only state with IsFine set), green for 2s,
                // blinking green for 2s, yellow for 2s, then red again.
                _states.Add(new TrafficLightState(false, false, true, false, TimeSpan.FromSeconds(4), true));
                _states.Add(new TrafficLightState(true, false, false, false, TimeSpan.FromSeconds(2), false));
                _states.Add(new TrafficLightState(true, false, false, true, TimeSpan.FromSeconds(2), false));
                _states.Add(new TrafficLightState(false, true, false, false, TimeSpan.FromSeconds(2), false));
                _stateIndex = type == "Svetofor1" ? 2 : 0;
            }
            else
            {
                // Multiplayer countdown: red for 2s, yellow for 2s, then green with
                // TimeSpan.MaxValue, which _OnUpdated treats as the end.
                _states.Add(new TrafficLightState(false, false, true, false, TimeSpan.FromSeconds(2), false));
                _states.Add(new TrafficLightState(false, true, false, false, TimeSpan.FromSeconds(2), false));
                _states.Add(new TrafficLightState(true, false, false, false, TimeSpan.MaxValue, false));
                _stateIndex = 0;
            }
            
            SetVisualPosition();
            SetVisualLights();

		    if (isMultiplayer)
		    {
                UpdateService.Instance.Updated += _OnUpdated;
		    }
		    else
		    {
                _levelModel = levelModel;
                _levelModel.Updated += _OnUpdated;
		    }

            // call on updated for update visual
            _OnUpdated(new GameTime());
        }

        /// <summary>
        /// A zero _currentTime means no time base has been taken yet, so the call stores it and the
        /// first deadline. Later calls return until the deadline passes, then advance one state.
        /// They either schedule the next deadline or, on a MaxValue cooldown, raise
        /// MultiplayerStarted and leave UpdateService.
        /// </summary>
        void _OnUpdated(GameTime gameTime)
        {
            if (_currentTime.Ticks == 0)
            {
                _currentTime = gameTime.TotalGameTime;
                _nextTimeWhenSwitchState = _currentTime + _states[_stateIndex].CooldownMS;
                return;
            }
    
            _currentTime = gameTime.TotalGameTime;

            if (_currentTime < _nextTimeWhenSwitchState)
            {
                return;
            }

            _stateIndex++;
            if (_stateIndex >= _states.Count)
            {
                _stateIndex = 0;
            }

            SetVisualLights();

            TimeSpan nextDelay = _states[_stateIndex].CooldownMS;
            if (nextDelay == TimeSpan.MaxValue)
            {
                // turn off update
                MultiplayerStarted();
                UpdateService.Instance.Updated -= _OnUpdated;
            }
            else
            {
                _nextTimeWhenSwitchState += nextDelay;
            }
        }

        public static TrafficLight CreateAndAddTo(Bunch bunch, TrafficLightPhysics physics, TrafficLightVisual visual, string type, LevelModel levelModel, bool isMultiplayer)
        {
            var part = new TrafficLight(physics, visual, type, levelModel, isMultiplayer);
            bunch.RemovePart<TrafficLight>();
            bunch.AddPart(part);

            return part;
        }

        public override void Destroy()
        {
            // Both subscriptions are removed, because the constructor attached to only one of them
            // depending on the mode.
            MultiplayerStarted = null;
            UpdateService.Instance.Updated -= _OnUpdated;
            if (_levelModel != null)
            {
                _levelModel.Updated -= _OnUpdated;
                _levelModel = null;
            }

            base.Destroy();
        }

        void SetVisualPosition()
        {
            _visual.Rotation = _physics.Rotation;
            // The physics position is the endpoint midpoint scaled by 0.05, so multiplying by 20
            // restores polygon units. Endpoints (100,0) and (140,0) give 6, then 120.
            _visual.Position = _physics.Position * 20f;
        }

        void SetVisualLights()
        {
            var state = _states[_stateIndex];
            _visual.GreenLightEnabled = state.Green;
            _visual.YellowLightEnabled = state.Yellow;
            _visual.RedLightEnabled = state.Red;

            if (state.Blink)
            {
                _visual.Blink();
            }
        }

	    public float Rotation { get { return _physics.Rotation; } }

	    public Vector2 Position { get { return _physics.Position; } }
        public bool IsGreen { get { return _states[_stateIndex].Green; } }

        public bool IsFine { get { return _states[_stateIndex].IsFine; } }

        bool _OnBeforeCollision(Fixture fixtureA, Fixture fixtureB)
        {
            // Returning false makes Farseer ignore the contact. Sensor fixtures are dropped while
            // the light is green, and every other contact proceeds.
            return !(fixtureB.IsSensor && IsGreen);
        }
    }
}
