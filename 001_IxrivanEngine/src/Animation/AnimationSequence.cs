/*
 * Plays AnimationActions one after another on a Window. Each action gets _OnActionFinished as its
 * post-playback action, which starts the next action or, after the last one, calls the finish
 * action.
 */
using System;
using System.Collections.Generic;

using Ixrivan.Engine.Gui;

namespace Ixrivan.Engine.Animation
{
    public class AnimationSequence
    {
        private readonly List<AnimationAction> _actions;
        private Action _finishAction;
        private Window _target;
        /// <summary>
        /// Index of the next action to start; it equals the action count once the last action has
        /// started.
        /// </summary>
        private int _currentIndex;

        public AnimationSequence(params AnimationAction[] actions)
        {
            _actions = new List<AnimationAction>();

            foreach (var action in actions)
            {
                action.SetPostPlaybackAction(_OnActionFinished);
                _actions.Add(action);
            }
        }

        /// <summary>
        /// Without a finish action the sequence just stops after its last action.
        /// </summary>
        public void Start(Window target, Action finishAction = null)
        {
            _target = target;
            _finishAction = finishAction;
            _currentIndex = 0;

            // Start needs at least one action, since the first step reads _actions[0].
            _RunNextAction();
        }

        void _OnActionFinished()
        {
            if (_currentIndex != _actions.Count)
            {
                _RunNextAction();
            }
            else
            {
                _finishAction?.Invoke();
            }
        }

        void _RunNextAction()
        {
            _target.RunAnimationAction(_actions[_currentIndex++]);
        }
    }
}
