/*
 * Keeps a list of Bunch objects registered through Add and Remove. Clear, which also runs on
 * dispose, calls DestroyParts on each one and then empties the list. Enabled is false, so the
 * component gets no per-frame updates.
 */
using System.Collections.Generic;
using Ixrivan.Engine.Components;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services
{
    public class BunchService : GameComponent
    {
        List<Bunch> _bunches;

        internal BunchService(Game game)
            : base(game)
        {
            this.Enabled = false;
        }

        public override void Initialize()
        {
            // The list exists only after Initialize, so Add, Remove and Clear must not be called
            // before it.
            _bunches = new List<Bunch>();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clear();
            }
            base.Dispose(disposing);
        }

        internal void Add(Bunch bunch)
        {
            _bunches.Add(bunch);
        }

        internal void Remove(Bunch bunch)
        {
            _bunches.Remove(bunch);
        }

        public void Clear()
        {
            foreach (var bunch in _bunches)
            {
                bunch.DestroyParts();
            }
            _bunches.Clear();
        }
    }
}
