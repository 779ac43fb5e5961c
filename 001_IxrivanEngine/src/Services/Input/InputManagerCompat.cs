/*
 * Picks a platform input-manager implementation by Android API level and exposes it behind
 * IInputManager, with IListener as the engine-side callback interface for device add, change and
 * remove notices. For API 16 and up, InputManagerV16 forwards device queries to the system
 * InputManager. It wraps each engine listener in a Java-callable object before registering it, and
 * keeps a map so that the same wrapper can later be unregistered.
 */
using Android.Content;
using Android.Hardware.Input;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;
using System.Collections.Generic;

namespace Ixrivan.Engine.Services.Input {
    public class InputManagerCompat {
        public static IInputManager GetInputManager(Context context) {
            // API 16 (JellyBean) and later get InputManagerV16; earlier versions get
            // InputManagerV9.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean) {
                return new InputManagerV16(context);
            }

            return new InputManagerV9();
        }

        public interface IInputManager {
            InputDevice GetInputDevice(int id);
            int[] GetInputDeviceIds();
            void RegisterInputDeviceListener(IListener listener, Handler handler);
            void UnregisterInputDeviceListener(IListener listener);
            void OnGenericMotionEvent(MotionEvent @event);
            void OnPause();
            void OnResume();
        }

        public interface IListener {
            void OnInputDeviceAdded(int deviceId);
            void OnInputDeviceChanged(int deviceId);
            void OnInputDeviceRemoved(int deviceId);
        }
    }

    public class InputManagerV16 : InputManagerCompat.IInputManager {
        private const string TAG = "InputManagerV16";
        private readonly InputManager mInputManager;

        /// <summary>
        /// Maps each engine listener to the wrapper registered with the platform, because
        /// unregistering needs that same wrapper object.
        /// </summary>
        private readonly Dictionary<InputManagerCompat.IListener, V16InputDeviceListener> mListeners;

        public InputManagerV16(Context context) {
            mInputManager = (InputManager)context.GetSystemService(Context.InputService);
            mListeners = new Dictionary<InputManagerCompat.IListener, V16InputDeviceListener>();

            // Get the initial list of devices
            var deviceIds = GetInputDeviceIds();
            // Logs the name of every device connected at construction, at debug level.
            Log.Debug(TAG, "Connected input devices:");
            foreach (var id in deviceIds) {
                var device = GetInputDevice(id);
                var name = device.Name;
                Log.Debug(TAG, "    " + name);
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that the system InputManager can hold and call it; each
        /// callback is passed straight to the wrapped engine listener.
        /// </summary>
        private class V16InputDeviceListener : Java.Lang.Object, InputManager.IInputDeviceListener, IJavaObject {
            private readonly InputManagerCompat.IListener mIDL;
            public V16InputDeviceListener(InputManagerCompat.IListener idl) {
                mIDL = idl;
            }

            public void OnInputDeviceAdded(int deviceId) {
                mIDL.OnInputDeviceAdded(deviceId);
            }

            public void OnInputDeviceChanged(int deviceId) {
                mIDL.OnInputDeviceChanged(deviceId);
            }

            public void OnInputDeviceRemoved(int deviceId) {
                mIDL.OnInputDeviceRemoved(deviceId);
            }
        }

        public InputDevice GetInputDevice(int id) {
            return mInputManager.GetInputDevice(id);
        }

        public int[] GetInputDeviceIds() {
            return mInputManager.GetInputDeviceIds();
        }

        public void RegisterInputDeviceListener(InputManagerCompat.IListener listener, Handler handler) {
            var v16listener = new V16InputDeviceListener(listener);

            mInputManager.RegisterInputDeviceListener(v16listener, handler);
            // Dictionary.Add throws if this listener is already registered, so each listener may
            // be registered only once at a time.
            mListeners.Add(listener, v16listener);
        }

        public void UnregisterInputDeviceListener(InputManagerCompat.IListener listener) {
            V16InputDeviceListener v16listener;
            // An unknown listener is ignored; a known one is removed from the map and its wrapper
            // is unregistered from the platform.
            if (mListeners.TryGetValue(listener, out v16listener)) {
                mListeners.Remove(listener);
                mInputManager.UnregisterInputDeviceListener(v16listener);
            }
        }

        public void OnGenericMotionEvent(MotionEvent @event) {
        }

        public void OnPause() {
            // nothing to do. Current devices will already be available
        }

        public void OnResume() {
            // nothing to do. Current devices will already be available
        }
    }
}
