// Stand-in for Mono.Android's Java.Lang types (Object, Enum, Number, Integer, Long, Class,
// IRunnable, Runnable): plain managed objects. An object's handle is what its binding set, or one of
// its own once it is handed to Java (see Android.Runtime.JNIEnv).
using System;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>Base of every Java-bound object. Without a VM the handle is what the binding set, or,
	/// for a managed object that Java is given, the handle JNIEnv gave it then; a lookup by handle
	/// finds that object.</summary>
	public class Object : IJavaObject, IDisposable
	{
		IntPtr _handle;

		public Object()
		{
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			SetHandle(handle, transfer);
		}

		public IntPtr Handle
		{
			get { return _handle; }
		}

		protected virtual IntPtr ThresholdClass
		{
			get { return IntPtr.Zero; }
		}

		protected virtual Type ThresholdType
		{
			get { return typeof(Object); }
		}

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			_handle = value;
		}

		/// <summary>The handle Java knows this object by; a managed object gets one the first time.</summary>
		internal IntPtr PeerHandle()
		{
			if (_handle == IntPtr.Zero)
				_handle = JNIEnv.NewPeer(this);
			return _handle;
		}

		/// <summary>The managed object a handle was given to.</summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return JNIEnv.Resolve(handle) as T;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T>(handle, transfer);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			_handle = IntPtr.Zero;
		}
	}

	public abstract class Enum : Object
	{
		protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	public abstract class Number : Object
	{
		public abstract long LongValue();

		public override string ToString()
		{
			return LongValue().ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public sealed class Integer : Number
	{
		readonly int _value;

		public Integer(int value)
		{
			_value = value;
		}

		public static Integer ValueOf(int i)
		{
			return new Integer(i);
		}

		public override long LongValue()
		{
			return _value;
		}
	}

	public sealed class Long : Number
	{
		readonly long _value;

		public Long(long value)
		{
			_value = value;
		}

		public override long LongValue()
		{
			return _value;
		}
	}

	/// <summary>java.lang.Class for a managed type (used to name an activity's parent stack).</summary>
	public sealed class Class : Object
	{
		Class(Type type)
		{
			Type = type;
		}

		public Type Type { get; }

		public static Class FromType(Type type)
		{
			return new Class(type);
		}
	}

	public interface IRunnable : IJavaObject
	{
		void Run();
	}

	public sealed class Runnable : Object, IRunnable
	{
		readonly Action _handler;

		public Runnable(Action handler)
		{
			_handler = handler;
		}

		public void Run()
		{
			if (_handler != null)
				_handler();
		}
	}
}
