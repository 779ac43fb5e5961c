// Stand-in for Mono.Android's Android.Content.PM (package manager, manifest enums): no Android host here.
using System;

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Locale = 0x4,
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenSize = 0x400,
		SmallestScreenSize = 0x800,
	}

	public enum LaunchMode
	{
		SingleTask = 2,
	}

	public enum ScreenOrientation
	{
		SensorLandscape = 6,
	}

	public enum Permission
	{
		Denied = -1,
		Granted = 0,
	}

	[Flags]
	public enum PackageInfoFlags
	{
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public string VersionName;
	}

	public abstract class PackageManager : Java.Lang.Object
	{
		public abstract PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags);
	}

	/// <summary>Knows this app only.</summary>
	sealed class AppPackageManager : PackageManager
	{
		/// <summary>The version the game states for itself when it has no package info (Version.cs).</summary>
		public const string VersionName = "2.3.0";

		public override PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (packageName != Context.DefaultPackageName)
				throw new InvalidOperationException("NameNotFoundException: " + packageName);
			return new PackageInfo { PackageName = packageName, VersionName = VersionName };
		}
	}
}
