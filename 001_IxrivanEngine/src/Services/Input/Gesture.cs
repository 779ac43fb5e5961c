/*
 * Carries one input gesture's type, up to two positions and two deltas, and the Window that
 * Capture records as its capture source.
 */
using System;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services.Input
{
    public class Gesture
    {
        public GestureType Type { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Position2 { get; set; }
        public Vector2 Delta { get; set; }
        public Vector2 Delta2 { get; set; }
        public Window CaptureSource { get; private set; }

        public void Capture(Window window)
        {
            CaptureSource = window;
        }
    }
}
