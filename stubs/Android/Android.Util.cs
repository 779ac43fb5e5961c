// Stand-in for Mono.Android's Android.Util (Log, DisplayMetrics, SparseArray): Log writes to the
// console as "D/tag: message".
using System;
using System.Collections.Generic;

namespace Android.Util
{
	public static class Log
	{
		static readonly object _lock = new object();

		static int _Write(char level, string tag, string msg)
		{
			string line = level + "/" + tag + ": " + msg;
			lock (_lock)
				Console.Out.WriteLine(line);
			// The result is the character count of the whole line, level and tag included;
			// Android's Log returns the number of bytes it wrote.
			return line.Length;
		}

		public static int Debug(string tag, string msg)
		{
			return _Write('D', tag, msg);
		}

		public static int Debug(string tag, string format, params object[] args)
		{
			return _Write('D', tag, string.Format(format, args));
		}

		public static int Info(string tag, string msg)
		{
			return _Write('I', tag, msg);
		}

		public static int Warn(string tag, string msg)
		{
			return _Write('W', tag, msg);
		}

		public static int Error(string tag, string msg)
		{
			return _Write('E', tag, msg);
		}
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density;
		public int DensityDpi;
		public int WidthPixels;
		public int HeightPixels;
	}

	/// <summary>int keys to values, kept sorted by key.</summary>
	public class SparseArray<E> : Java.Lang.Object
	{
		readonly SortedList<int, E> _items = new SortedList<int, E>();

		public SparseArray()
		{
		}

		public E Get(int key)
		{
			E value;
			return _items.TryGetValue(key, out value) ? value : default(E);
		}

		public void Put(int key, E value)
		{
			_items[key] = value;
		}

		public void Remove(int key)
		{
			_items.Remove(key);
		}

		public int Size()
		{
			return _items.Count;
		}

		public int KeyAt(int index)
		{
			return _items.Keys[index];
		}

		public E ValueAt(int index)
		{
			return _items.Values[index];
		}
	}
}
