/*
 * Hosts the game in one fullscreen landscape activity and keeps a single game object alive in the
 * static _game field, so content is not loaded again when Android rebuilds the activity while the
 * process lives. On create, it either builds and runs a new game or uses reflection on MonoGame's
 * non-public members to reattach the surviving game, window and game view to the new activity. A
 * non-finishing destroy detaches them again. Lifecycle, activity-result and state-saving callbacks
 * are forwarded to the billing, social and event libraries. Key and motion events are offered to
 * the game before the base activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Services.Input;

namespace ParkingManiaAndroid
{
    /// <summary>
    /// Because orientation, screen size, keyboard and locale are listed under ConfigurationChanges,
    /// Android calls OnConfigurationChanged for those changes instead of destroying and re-creating
    /// the activity. SingleTask keeps at most one instance of it.
    /// </summary>
    [Activity(
        Label = "@string/app_name", 
        Theme = "@android:style/Theme.NoTitleBar.Fullscreen", 
        MainLauncher = true, 
        Icon = "@drawable/icon", 
        ScreenOrientation = ScreenOrientation.SensorLandscape, 
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.SmallestScreenSize, 
        LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : AndroidGameActivity
    {
        const string TAG = "MainActivity";

        /// <summary>
        /// Static so the game outlives a destroyed activity instance. It is null until the first
        /// OnCreate and is reset to null only when the activity is finishing.
        /// </summary>
        static ParkingMania.ParkingManiaGame _game;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Log.Debug(TAG, "onCreate begin savedInstanceState=" + savedInstanceState + " this=" + this);
            base.OnCreate (savedInstanceState);
            // compensate for app being open by a notification icon when
            // the app is already running
            if(!IsTaskRoot)
            {
                Intent intent = Intent;
                string action = intent.Action;
                // Only a plain launcher start (MAIN action with LAUNCHER category) on a non-root
                // instance is dropped, and it returns before any library hook or SetContentView
                // runs. Intents with other actions or categories carry on.
                if(intent.HasCategory(Intent.CategoryLauncher) &&
                    action != null && action.Equals(Intent.ActionMain))
                {
                    Log.Warn(TAG, "Main Activity is not the root. Finishing Main Activity instead of launching.");
                    Finish();
                    return;                    
                }
            }

            // The libraries are hooked before the game is created or reattached, so they are
            // hooked in both branches below.
            AlbeTro.AndroidBillingV3.OnCreateActivity (this, savedInstanceState);
            BelnoVex.Android.FacebookSDK.OnCreateActivity (this, savedInstanceState);
            QuavoVo.Android.Fuse.OnCreateActivity (this, savedInstanceState);

            // try not to re create the game, because re creating the game will load all of the content again.
            if (_game == null)
            {
                // SetContentView below reads the View service, which this branch does not register
                // itself. It relies on the service being present once Run has started the game.
                _game = new ParkingMania.ParkingManiaGame();
                _game.Run();
            }
            else
            {
                // Reuse path, whose order matters. The activity's Game is set first, then the
                // window is initialized against this activity, and only then is its existing view
                // fetched, flagged as having lost its context, restarted and re-enabled for touch.
                this._AndroidGameActivity_Game_set(_game);
                var window = (AndroidGameWindow)_game.Window;
                this._AndroidGameWindow_Initialize(window, this);
                var gameView = _AndroidGameWindow_GameView_get(window);

                // since we're reusing the existing game view, we need to tell
                // MonoGame to reintialize all its contents. Since there's no real API for this,
                // we do it through reflection to modify some internal state in MonoGame's assemblies.
                // But if it breaks, hopefully it will only break the graphics and not the business logic.
                this._MonoGameAndroidGameView_lostContext_set(gameView, true);
                this._MonoGameAndroidGameView_Run(gameView);
                this._MonoGameAndroidGameView_TouchEnabled_set(gameView, true);

                // Puts back the View service that the non-finishing OnDestroy removed, so the
                // lookup below finds the reused view.
                _game.Services.AddService<View> (gameView);
            }

            // Both branches meet here; the content view is whichever View is registered as a
            // service.
            SetContentView(_game.Services.GetService<View>());

            Log.Debug(TAG, "onCreate end");
        }

        /// reflectly calls window.Initialize(context)
        /// you're not supposed to call window.Initialize. helps us figure out
        /// if the device supports touch or not
        void _AndroidGameWindow_Initialize (AndroidGameWindow window, Context context)
        {
            // GetMethod returns null when no non-public instance Initialize exists on the window's
            // runtime type, and the Invoke then throws.
            var method = window.GetType ().GetMethod ("Initialize", 
                                                      System.Reflection.BindingFlags.NonPublic | 
                                                      System.Reflection.BindingFlags.Instance);
            method.Invoke(window, new Context[] { context });
        }

        View _AndroidGameWindow_GameView_get (AndroidGameWindow window)
        {
            // Reads the view that OnDestroy's _AndroidGameWindow_GameView_set_null clears on the
            // finishing path; here it is read back for reuse.
            var prop = window.GetType ().GetProperty ("GameView", 
                                                      System.Reflection.BindingFlags.NonPublic |
                                                      System.Reflection.BindingFlags.Instance);
            View gameView = (View)prop.GetValue(window);
            return gameView;
        }

        /// reflectly sets view._lostContext = value;
        void _MonoGameAndroidGameView_lostContext_set(View view, bool value)
        {
            // GetField with these flags finds private fields declared on the view's runtime type
            // but not private fields of its base classes.
            var field = view.GetType ().GetField ("_lostContext", 
                                                  System.Reflection.BindingFlags.NonPublic | 
                                                  System.Reflection.BindingFlags.Instance);
            field.SetValue(view, value);
        }

        void _MonoGameAndroidGameView_Run (View view)
        {
            // The empty type array selects the public parameterless Run overload; passing null as
            // the arguments matches that empty signature.
            var method = view.GetType ().GetMethod ("Run", 
                                                    new Type[] { });
            method.Invoke (view, null);
        }

        /// reflectly calls view.TouchEnabled = enabled
        void _MonoGameAndroidGameView_TouchEnabled_set (View view, bool enabled)
        {
            // With no binding flags, only public instance properties are searched.
            var prop = view.GetType ().GetProperty ("TouchEnabled");
            prop.SetValue (view, enabled);
        }

        /// <summary>
        /// OnStart, OnRestart, OnStop and OnConfigurationChanged just log around the base call.
        /// </summary>
        protected override void OnStart()
        {
            Log.Debug(TAG, "onStart begin");
            base.OnStart();
            Log.Debug(TAG, "onStart end");
        }

        protected override void OnRestart()
        {
            Log.Debug(TAG, "onRestart begin");
            base.OnRestart();
            Log.Debug(TAG, "onRestart end");
        }

        protected override void OnResume()
        {
            Log.Debug(TAG, "onResume begin");
            base.OnResume ();
            // Libraries are resumed after the base activity; OnPause pauses them before it, in the
            // mirrored order.
            BelnoVex.Android.FacebookSDK.OnResumeActivity ();
            QuavoVo.Android.Fuse.OnResumeActivity ();
            Log.Debug(TAG, "onResume end");
        }

        protected override void OnPause()
        {
            Log.Debug(TAG, "onPause begin");

            BelnoVex.Android.FacebookSDK.OnPauseActivity ();
            QuavoVo.Android.Fuse.OnPauseActivity ();
            base.OnPause();
            Log.Debug(TAG, "onPause end");
        }

        protected override void OnStop()
        {
            Log.Debug(TAG, "onStop begin");
            base.OnStop();
            Log.Debug(TAG, "onStop end");
        }

        protected override void OnDestroy()
        {

            Log.Debug(TAG, "onDestroy begin, IsFinishing={0} this={1}", IsFinishing, this);
            // Library teardown runs on every destroy, whether finishing or not.
            AlbeTro.AndroidBillingV3.OnDestroyActivity(this);
            BelnoVex.Android.FacebookSDK.OnDestroyActivity (this);
            QuavoVo.Android.Fuse.OnDestroyActivity (this);

            // When finishing, the static game is dropped, so the next OnCreate builds and loads a
            // new one.
            if(IsFinishing)
            {
                base.OnDestroy ();
                _game = null;
            }
            else
            {
                // Android destroyed the activity, but not the whole process.
                // we want to keep the game data, and just free up the bits android needs.

                _GraphicsDevice_OnDeviceResetting();

                // The activity's Game is cleared before base.OnDestroy, and Game.Activity and the
                // window's GameView are cleared after it. OnCreate's reuse branch sets these again
                // in the other direction.
                _AndroidGameActivity_Game_set(null);
                
                base.OnDestroy ();
                
                _Game_Activity_set(null);

                _AndroidGameWindow_GameView_set_null((AndroidGameWindow)_game.Window);

                // Pairs with the AddService in OnCreate's reuse branch.
                _game.Services.RemoveService(typeof(View));
            }

            Log.Debug(TAG, "onDestroy end");
        }

        /// http://monogame.codeplex.com/SourceControl/latest#MonoGame.Framework/Android/AndroidGameActivity.cs
        void _GraphicsDevice_OnDeviceResetting ()
        {
            // Skipped when no graphics device has been created yet.
            if (_game.GraphicsDevice != null) 
            {
                var method = typeof (Microsoft.Xna.Framework.Graphics.GraphicsDevice).GetMethod (
                    "OnDeviceResetting",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                method.Invoke (_game.GraphicsDevice, null);
            } 
        }

        /// http://monogame.codeplex.com/SourceControl/latest#MonoGame.Framework/Android/AndroidGameActivity.cs
        /// sets 'this.Game = game';
        void _AndroidGameActivity_Game_set (Game game)
        {
            // Searches this activity's runtime type. A non-private Game property inherited from
            // AndroidGameActivity is found this way; a private one would not be.
            var type = this.GetType();
            var prop = type.GetProperty ("Game", 
                                        System.Reflection.BindingFlags.NonPublic | 
                                        System.Reflection.BindingFlags.Instance);
            prop.SetValue(this, game);

        }

        /// http://monogame.codeplex.com/SourceControl/latest#MonoGame.Framework/Android/AndroidGameActivity.cs
        /// sets 'Game.Activity = null';
        void _Game_Activity_set (Activity activity)
        {
            var type = typeof(Game);
            var prop = type.GetProperty ("Activity");
            // Activity is static on Game, so the target object is null.
            prop.SetValue(null, activity);

        }

        /// http://monogame.codeplex.com/SourceControl/latest#MonoGame.Framework/Android/AndroidGameActivity.cs
        /// sets 'window.GameView = null';
        void _AndroidGameWindow_GameView_set_null (AndroidGameWindow window)
        {
            // Unlike the getter, this looks the property up on the declared AndroidGameWindow type
            // rather than the runtime type.
            var type = typeof(AndroidGameWindow);
            var prop = type.GetProperty ("GameView", 
                                         System.Reflection.BindingFlags.NonPublic | 
                                         System.Reflection.BindingFlags.Instance);
            prop.SetValue(window, null);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            Log.Debug(TAG, "onActivityResult begin requestCode=" + requestCode + " resultCode=" + resultCode + " data=" + data);

            // Each library reports whether the result was its own. The first one that claims it
            // ends the chain, so only unclaimed results reach the base activity and the end log.
            if(AlbeTro.AndroidBillingV3.OnActivityResult(requestCode, resultCode, data))
            {
                Log.Debug(TAG, "onActivityResult handled by AlbeTro");
                return;
            }
            if(BelnoVex.Android.FacebookSDK.OnActivityResult(requestCode, resultCode, data))
            {
                Log.Debug(TAG, "onActivityResult handled by BelnoVex");
                return;
            }
            if(QuavoVo.Android.Fuse.OnActivityResult(requestCode, resultCode, data))
            {
                Log.Debug(TAG, "onActivityResult handled by QuavoVo");
                return;
            }
            if(RenlaRex.Android.GoogleGames.OnActivityResult(requestCode, resultCode, data))
            {
                Log.Debug(TAG, "onActivityResult handled by RenlaRex");
                return;
            }
            base.OnActivityResult (requestCode, resultCode, data);
            Log.Debug(TAG, "onActivityResult end");
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            Log.Debug(TAG, "onSaveInstanceState begin");
            base.OnSaveInstanceState(outState);
            // The base saves its state first, then the libraries.
            BelnoVex.Android.FacebookSDK.OnSaveInstanceState (outState);
            QuavoVo.Android.Fuse.OnSaveInstanceState(outState);
            Log.Debug(TAG, "onSaveInstanceState end");
        }

        public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
        {
            Log.Debug(TAG, "onConfigurationChanged begin, newConfig=" + newConfig);
            base.OnConfigurationChanged (newConfig);
            Log.Debug(TAG, "onConfigurationChanged end");
        }

        public override bool DispatchKeyEvent(KeyEvent e)
        {
            // Only Down and Up actions are mapped; any other action goes straight to the base.
            bool buttonDown = e.Action == KeyEventActions.Down;
            bool buttonUp = e.Action == KeyEventActions.Up;
            if(buttonDown || buttonUp)
            {
                Keycode keycode = e.KeyCode;
                GamepadButton gamepadButton = GamepadUtils.GetButtonFromAndroidKeycode(keycode);
                // Keys without a gamepad mapping fall through to the base.
                if(gamepadButton != GamepadButton.None)
                {
                    if(buttonDown)
                    {
                        // A press passes its repeat count, so held-key repeats (RepeatCount above
                        // 0) can be told from the first press; a release always passes 0. When the
                        // game returns false, the event still reaches the base.
                        if(_game.OnGamepadButton(gamepadButton, true, e.RepeatCount))
                            return true;
                    }
                    else if(_game.OnGamepadButton(gamepadButton, false, 0))
                    {
                        return true;
                    }
                }
            }
            return base.DispatchKeyEvent(e);
        }

        public override bool DispatchGenericMotionEvent(MotionEvent ev)
        {
            // The game gets first refusal on generic motion events such as joystick input.
            if(_game.DispatchGenericMotionEvent(ev))
                return true;
            
            return base.DispatchGenericMotionEvent(ev);
        }
    }
}
