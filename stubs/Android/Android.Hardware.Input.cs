// Stand-in for Mono.Android's Android.Hardware.Input.InputManager: no input device is attached
// here, so it lists none and never calls its listeners.
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Hardware.Input
{
	public sealed class InputManager : Java.Lang.Object
	{
		readonly List<IInputDeviceListener> _listeners = new List<IInputDeviceListener>();

		internal InputManager()
		{
		}

		public interface IInputDeviceListener : IJavaObject
		{
			void OnInputDeviceAdded(int deviceId);
			void OnInputDeviceChanged(int deviceId);
			void OnInputDeviceRemoved(int deviceId);
		}

		public InputDevice GetInputDevice(int id)
		{
			return InputDevice.GetDevice(id);
		}

		public int[] GetInputDeviceIds()
		{
			return InputDevice.GetDeviceIds();
		}

		/// <summary>
		/// Never called here, unlike Android, which reports device changes on the handler.
		/// </summary>
		public void RegisterInputDeviceListener(IInputDeviceListener listener, Handler handler)
		{
			lock (_listeners)
			{
				if (!_listeners.Contains(listener))
					_listeners.Add(listener);
			}
		}

		public void UnregisterInputDeviceListener(IInputDeviceListener listener)
		{
			lock (_listeners)
				_listeners.Remove(listener);
		}
	}
}
