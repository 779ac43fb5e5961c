/*
 * Abstract base for input handlers; each subclass passes up a name that is fixed at construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Input
{
    public abstract class InputHandler
    {
        public string Name { get; private set; }

        protected InputHandler(string name)
        {
            Name = name;
        }
    }
}
