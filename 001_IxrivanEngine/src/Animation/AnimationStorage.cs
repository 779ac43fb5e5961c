/*
 * Stores animations under unique, non-empty names for later lookup. It is created disabled, so the
 * game never calls its Update.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Ixrivan.Engine.Animation
{
    public class AnimationStorage : GameComponent
    {
        private List<AnimationBase> _animations = new List<AnimationBase>();

        public IEnumerable<AnimationBase> Animations => _animations;

        public AnimationStorage(Game game)
            : base(game)
        {
            Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _animations = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns false without adding when the name is null, empty or already taken, so the first
        /// animation stored under a name keeps it.
        /// </summary>
        public bool Add(AnimationBase anim)
        {
            if (string.IsNullOrEmpty(anim.Name))
            {
                return false;
            }
            if (GetAnimation(anim.Name) == null)
            {
                _animations.Add(anim);
                return true;
            }
            return false;
        }

        public AnimationBase GetAnimation(string name)
        {
            return _animations.FirstOrDefault(a => a.Name == name);
        }

        /// <summary>
        /// Returns null both when the name is unknown and when the stored animation has a different
        /// value type.
        /// </summary>
        public AnimationBase<T> GetAnimation<T>(string name)
        {
            return _animations.FirstOrDefault(a => a.Name == name) as AnimationBase<T>;
        }

        public int AddRange(IEnumerable<AnimationBase> anims)
        {
            // Count calls Add on every item, so all items are tried, and the result is how many
            // were stored.
            return anims.Count(Add);
        }
    }
}
