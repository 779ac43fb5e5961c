using Microsoft.Xna.Framework.Input;

namespace Ixrivan.Engine.Services.Input {
    /// <summary>
    /// Key binding invoked by InputService on press, release and repeat. Returning true stops later
    /// handlers bound to the same key in that batch.
    /// </summary>
    public abstract class KeyHandler : InputHandler {
        public Keys Key { get; private set; }

        internal KeyHandler(string name, Keys key) : base(name) {
            Key = key;
        }

        /// <returns>Must return true if event must not be captured by a subsequent scene's handler</returns>
        /// <param name="key">Key pressed</param>
        public delegate bool SimpleKeyHandlerDelegate(Keys key, bool isPressed);
        /// <summary>
        /// repeatCount is 0 for the initial press and for the release, and greater than 0 for
        /// auto-repeats.
        /// </summary>
        internal abstract bool Call(bool isPressed, int repeatCount);

        /// <returns>Must return true if event must not be captured by a subsequent scene's handler</returns>
        /// <param name="key">Key pressed</param>
        public delegate bool RepeatedKeyHandlerDelegate(Keys key, bool isPressed, int repeatCount);
    }

    internal class SimpleKeyHandler : KeyHandler {
        internal SimpleKeyHandler(string name, Keys key, SimpleKeyHandlerDelegate simpleAction) : base(name, key) {
            _simpleAction = simpleAction;
        }

        internal override bool Call(bool isPressed, int repeatCount) {
            if (repeatCount == 0) { // If this is not a repeat, then handle it, otherwise proceed as we were handled already
                var willConsume = _simpleAction(Key, isPressed);
                // The last result is stored, so repeats are consumed or passed on in the same way
                // as the press that started them, without calling the action.
                _willConsumeFutureRepeats = willConsume;
                return willConsume;
            }

            return _willConsumeFutureRepeats;
        }

        public override string ToString() => $"SimpleKeyHandler <{Key}> Target={_simpleAction.Target}";


        private readonly SimpleKeyHandlerDelegate _simpleAction;
        private bool _willConsumeFutureRepeats;
    }

    internal class RepeatedKeyHandler : KeyHandler {
        internal RepeatedKeyHandler(string name, Keys key, RepeatedKeyHandlerDelegate repeatedAction) : base(name, key) {
            _repeatedAction = repeatedAction;
        }

        /// <summary>
        /// Every call is forwarded, including repeats, so the delegate decides about consumption
        /// each time.
        /// </summary>
        internal override bool Call(bool isPressed, int repeatCount) => _repeatedAction(Key, isPressed, repeatCount);

        public override string ToString() => $"RepeatedKeyHandler <{Key}> Target={_repeatedAction.Target}";


        private readonly RepeatedKeyHandlerDelegate _repeatedAction;
    }
}
