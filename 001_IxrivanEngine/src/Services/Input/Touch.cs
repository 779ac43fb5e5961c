/*
 * Holds one touch point's id, state, position and capture window as a reusable record: Init fills
 * it for a new event and marks it alive, and Clear drops the capture window and marks it dead.
 */
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services.Input {
    public class Touch {
        public Window CaptureSource { get; set; }
        public int ID { get; internal set; }
        public TouchState State { get; internal set; }
        public Vector2 Position { get; internal set; }
        public bool IsHandled { get; set; }

        internal bool IsAlive { get; set; }

        internal Touch() {
            // A new Touch starts dead, with no capture window, until Init is called.
            Clear();
        }

        internal void Init(int id, TouchState state, Vector2 position) {
            CaptureSource = null; // Authority ownership is given when touch state==pressed by the windows manager
            ID = id;
            State = state;
            Position = position;
            IsHandled = false;
            IsAlive = true;
        }

        internal void Clear() {
            CaptureSource = null;
            IsAlive = false;
        }

        public override string ToString() => $"Touch ID={ID} {State} {Position}";
    }
}
