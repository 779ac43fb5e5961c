// Stand-in for Mono.Android's Android.Graphics (Bitmap, BitmapFactory, Rect): no image codec here.
// BitmapFactory.DecodeStream decodes nothing and leaves the stream untouched, so callers take their
// own fallback (ImageManager decodes with MonoGame's Texture2D.FromStream). A Bitmap holds ARGB
// pixels in memory (as one made by CreateScaledBitmap) and cannot be compressed to a file format.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Android.Graphics
{
	public class Rect : Java.Lang.Object
	{
	}

	public sealed class Bitmap : Java.Lang.Object
	{
		readonly int[] _pixels;
		GCHandle _pin;

		Bitmap(int width, int height, int[] pixels)
		{
			Width = width;
			Height = height;
			_pixels = pixels;
		}

		public int Width { get; }
		public int Height { get; }

		/// <summary>Bytes per row: 4 per pixel (ARGB_8888), no padding.</summary>
		public int RowBytes
		{
			get { return Width * 4; }
		}

		public Config GetConfig()
		{
			return Config.Argb8888;
		}

		/// <summary>Pins the pixels and returns their address until UnlockPixels.</summary>
		public IntPtr LockPixels()
		{
			if (!_pin.IsAllocated)
				_pin = GCHandle.Alloc(_pixels, GCHandleType.Pinned);
			return _pin.AddrOfPinnedObject();
		}

		public void UnlockPixels()
		{
			if (_pin.IsAllocated)
				_pin.Free();
		}

		/// <summary>No encoder here: writes nothing and answers false (compression failed).</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			return false;
		}

		/// <summary>Scales with nearest-neighbour sampling (the filter flag is ignored).</summary>
		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var pixels = new int[dstWidth * dstHeight];
			for (int y = 0; y < dstHeight; y++)
			{
				int sy = (int)((long)y * src.Height / dstHeight);
				for (int x = 0; x < dstWidth; x++)
				{
					int sx = (int)((long)x * src.Width / dstWidth);
					pixels[x + y * dstWidth] = src._pixels[sx + sy * src.Width];
				}
			}
			return new Bitmap(dstWidth, dstHeight, pixels);
		}

		protected override void Dispose(bool disposing)
		{
			UnlockPixels();
			base.Dispose(disposing);
		}

		public sealed class Config : Java.Lang.Object
		{
			Config()
			{
			}

			public static Config Argb8888 { get; } = new Config();
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			CompressFormat()
			{
			}

			public static CompressFormat Png { get; } = new CompressFormat();
		}
	}

	public static class BitmapFactory
	{
		/// <summary>No decoder here: answers null (as Android does for data it cannot decode) and
		/// does not read the stream.</summary>
		public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
		{
			return null;
		}

		public class Options : Java.Lang.Object
		{
			public Bitmap.Config InPreferredConfig;
		}
	}
}
