// Stand-in for Mono.Android's Android.Views (View, Display, IWindowManager, InputDevice,
// MotionEvent, KeyEvent and their enums): no Android host here. The display is a landscape phone
// (DefaultWidth x DefaultHeight pixels at DefaultDensity); no input device is attached.
using System;
using Android.Content;
using Android.Util;

namespace Android.Views
{
	public enum Keycode
	{
		Back = 4,
		DpadUp = 19,
		DpadDown = 20,
		DpadLeft = 21,
		DpadRight = 22,
		ButtonA = 96,
		ButtonB = 97,
		ButtonX = 99,
		ButtonY = 100,
		ButtonL1 = 102,
		ButtonR1 = 103,
		ButtonStart = 108,
		ButtonSelect = 109,
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
	}

	public enum MotionEventActions
	{
		Move = 2,
	}

	[Flags]
	public enum InputSourceType
	{
		Gamepad = 0x00000401,
		Joystick = 0x01000010,
	}

	public enum Axis
	{
		X = 0,
		Y = 1,
		Z = 11,
		Rx = 12,
		Ry = 13,
		Rz = 14,
		Ltrigger = 17,
		Rtrigger = 18,
		Gas = 22,
		Brake = 23,
	}

	public enum SurfaceOrientation
	{
		Rotation0 = 0,
		Rotation90 = 1,
		Rotation180 = 2,
		Rotation270 = 3,
	}

	public class View : Java.Lang.Object
	{
		int _width = -1;
		int _height = -1;

		public View(Context context)
		{
		}

		/// <summary>The size given by the last Layout, else the whole display.</summary>
		public int Width
		{
			get { return _width >= 0 ? _width : Display.Default.WidthPixels; }
		}

		public int Height
		{
			get { return _height >= 0 ? _height : Display.Default.HeightPixels; }
		}

		public void Layout(int l, int t, int r, int b)
		{
			_width = r - l;
			_height = b - t;
		}
	}

	public interface IWindowManager : Android.Runtime.IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	sealed class DeviceWindowManager : Java.Lang.Object, IWindowManager
	{
		internal static readonly DeviceWindowManager Instance = new DeviceWindowManager();

		public Display DefaultDisplay
		{
			get { return Display.Default; }
		}
	}

	/// <summary>The device's one display. Its size and density can be set by the host
	/// (defaults: 1280 x 720, density 2, landscape).</summary>
	public class Display : Java.Lang.Object
	{
		internal static readonly Display Default = new Display();

		public const int DefaultWidth = 1280;
		public const int DefaultHeight = 720;
		public const float DefaultDensity = 2f;

		Display()
		{
			WidthPixels = DefaultWidth;
			HeightPixels = DefaultHeight;
			Density = DefaultDensity;
		}

		internal int WidthPixels;
		internal int HeightPixels;
		internal float Density;

		/// <summary>Sets what the display reports (for a host that knows its window).</summary>
		public static void SetSize(int widthPixels, int heightPixels, float density)
		{
			Default.WidthPixels = widthPixels;
			Default.HeightPixels = heightPixels;
			Default.Density = density;
		}

		public SurfaceOrientation Rotation
		{
			get { return SurfaceOrientation.Rotation0; }
		}

		public void GetMetrics(DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = WidthPixels;
			outMetrics.HeightPixels = HeightPixels;
			outMetrics.Density = Density;
			outMetrics.DensityDpi = (int)(Density * 160);
		}
	}

	/// <summary>An input device; none is attached here, so GetDeviceIds is empty and GetDevice null.</summary>
	public sealed class InputDevice : Java.Lang.Object
	{
		InputDevice()
		{
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public InputSourceType Sources { get; private set; }

		public static int[] GetDeviceIds()
		{
			return new int[0];
		}

		public static InputDevice GetDevice(int id)
		{
			return null;
		}

		public MotionRange GetMotionRange(Axis axis, InputSourceType source)
		{
			return null;
		}

		public sealed class MotionRange : Java.Lang.Object
		{
			public float Flat { get; internal set; }
			public float Max { get; internal set; }
			public float Min { get; internal set; }
		}
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		MotionEvent()
		{
		}

		public MotionEventActions Action { get; private set; }
		public InputSourceType Source { get; private set; }
		public int DeviceId { get; private set; }

		public InputDevice Device
		{
			get { return InputDevice.GetDevice(DeviceId); }
		}

		public float GetAxisValue(Axis axis)
		{
			return 0f;
		}
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
		public int RepeatCount { get; set; }
	}
}
