// Stand-in for Mono.Android's Java.Lang types (Object, Enum, Number, Integer, Long, Class,
// IRunnable, Runnable): plain managed objects, no Java peer behind them (Handle stays IntPtr.Zero).
using System;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>Base of every Java-bound object. Without a VM there is no peer: the handle is what the
	/// binding set (always IntPtr.Zero here) and the lookups of peers find nothing.</summary>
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

		/// <summary>The managed peer of a Java reference; no Java references exist here.</summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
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
