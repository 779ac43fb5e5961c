/*
 * A drawable component that holds named controllers and drives the current one each frame. A
 * change requested during an update, a draw or another change is kept as one pending request. It
 * is applied at the start of the next Update, or right after the current controller's update, in
 * which case the following Draw is skipped so the new controller is not rendered before it has
 * updated. Disposal leaves and unloads the active controller.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services.Controller
{
  public sealed class ControllerService : DrawableGameComponent
  {
    private Controller _currentController;
    private bool _inProcessing;
    private Controller _nextController;
    private bool _unloadCurrent;
    private bool _skipNextDraw;

    public event Action<Controller> StateLoaded = item => { };

    private readonly Dictionary<string, Controller> _states = new Dictionary<string, Controller>();

    internal ControllerService(Game game)
      : base(game)
    {
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (_currentController != null)
        {
          if (_currentController.IsEntered)
          {
            _currentController.Leave();
          }
          if (_currentController.IsLoaded)
          {
            _currentController.Unload();
          }
        }
      }
      base.Dispose(disposing);
    }

    public int ControllersNum
    {
      get
      {
        return _states.Count;
      }
    }

    public Controller CurrentController
    {
      get { return _currentController; }
    }

    public bool Add(Controller controller)
    {
      // Rejects a second controller with the same name and returns false.
      if (Get(controller.Name) != null)
      {
        return false;
      }

      _states[controller.Name] = controller;
      return true;
    }

    public Controller Get(string name)
    {
      Controller controller;
      if (_states.TryGetValue(name, out controller))
      {
        return controller;
      }
      return null;
    }

    public override void Update(GameTime gameTime)
    {
      // Applies a request left pending from Draw or an earlier frame. It loops because a change
      // can itself schedule another, e.g. from OnEnter.
      while (_nextController != null)
      {
        Controller stateToChange = _nextController;
        _nextController = null;
        Change(stateToChange, _unloadCurrent);
      }

      // While set, any Change call made by the controller's update is only scheduled.
      _inProcessing = true;
      if (_currentController != null)
      {
        _currentController.Update(gameTime);
      }
      base.Update(gameTime);
      _inProcessing = false;

      while (_nextController != null)
      {
        Controller stateToChange = _nextController;
        _nextController = null;
        Change(stateToChange, _unloadCurrent);

        // The change replaced the controller after this frame's update, so its first Draw is
        // skipped.
        _skipNextDraw = true;
      }

    }

    public override void Draw(GameTime gameTime)
    {
      if (_skipNextDraw)
      {
        _skipNextDraw = false;
        return;
      }

      _inProcessing = true;
      if (_currentController != null)
      {
        _currentController.Render(gameTime);
      }
      base.Draw(gameTime);
      _inProcessing = false;
    }

    /// <summary>
    /// Returns false when the change was only scheduled; only the last scheduled request survives,
    /// as each overwrites the previous. By default the current controller is unloaded, so it loads
    /// afresh the next time it is entered.
    /// </summary>
    public bool Change(Controller nextController, bool unloadCurrent = true)
    {
      if (_inProcessing)
      {
        ScheduleChange(nextController, unloadCurrent);
        return false;
      }

      // Set during the switch, so a Change called from OnLeave, OnUnload, OnLoad, OnEnter or a
      // StateLoaded handler is scheduled and later picked up by the loops in Update.
      _inProcessing = true;
      if (_currentController != null)
      {
        if (_currentController.IsEntered)
        {
          _currentController.Leave();
        }

        // With unloadCurrent false the old controller stays loaded, and entering it again skips
        // OnLoad.
        if (unloadCurrent && _currentController.IsLoaded)
        {
          _currentController.Unload();
        }
      }

      _currentController = nextController;
      // The Load result is not checked: the controller is entered even when OnLoad returned false.
      nextController.Load();
      nextController.Enter();
      StateLoaded(nextController);
      _inProcessing = false;
      return true;
    }

    public void ScheduleChange(Controller nextController, bool unloadCurrent = false)
    {
      // Unlike Change, the default here keeps the current controller loaded. Change forwards its
      // caller's flag when it schedules.
      _nextController = nextController;
      _unloadCurrent = unloadCurrent;
    }
  }
}
