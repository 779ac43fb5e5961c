/*
 * Base class for the game states that ControllerService runs. Subclasses override the On* hooks,
 * while the internal Load, Unload, Update and Render wrappers and the public Enter and Leave keep
 * IsLoaded and IsEntered in step.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services.Controller
{
  public abstract class Controller
  {
    private readonly string _name;

    protected ControllerService ControllerService;

    public bool IsLoaded { get; private set; }

    public bool IsEntered { get; private set; }

    /// <summary>
    /// Starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public event Action<Controller> Entered = item => { };

    protected Controller(string name)
    {
      ControllerService = GE.ControllerService;
      _name = name;
      IsLoaded = false;
      IsEntered = false;
    }

    public string Name
    {
      get { return _name; }
    }

    internal bool Load()
    {
      if (IsLoaded)
      {
        return true;
      }

      // OnLoad runs only when not yet loaded, and its result becomes IsLoaded. The default OnLoad
      // returns false, so such a controller stays unloaded and retries on every Load.
      IsLoaded = OnLoad();
      return IsLoaded;
    }

    internal void Unload()
    {
      if (IsLoaded)
      {
        OnUnload();
      }
      IsLoaded = false;
    }

    internal void Update(GameTime gameTime)
    {
      OnUpdate(gameTime);
    }

    internal void Render(GameTime gameTime)
    {
      OnRender(gameTime);
    }

    public void Enter()
    {
      // OnEnter runs before IsEntered turns true and before Entered is raised, so handlers see a
      // fully entered controller.
      OnEnter();
      IsEntered = true;
      Entered(this);
    }

    public void Leave()
    {
      // The flag is cleared before OnLeave runs, the reverse of Enter.
      IsEntered = false;
      OnLeave();
    }

    protected virtual bool OnLoad()
    {
      return false;
    }

    protected virtual void OnUnload()
    {
    }

    protected virtual void OnEnter()
    {
    }

    protected virtual void OnLeave()
    {
    }

    protected virtual void OnUpdate(GameTime gameTime)
    {
    }

    protected virtual void OnRender(GameTime gameTime)
    {
    }
  }
}
