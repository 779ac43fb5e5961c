// Stand-in for Mono.Android's Android.Provider.Settings.Secure: only android_id is known, a
// 16-hex-digit id that stays the same on this machine (like a device's).
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";

			public static string GetString(ContentResolver resolver, string name)
			{
				if (name != AndroidId)
					return null;
				var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Context.DefaultPackageName));
				return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
			}
		}
	}
}
