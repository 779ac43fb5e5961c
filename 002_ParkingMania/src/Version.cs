using System;

using Android.App;
using Android.Content.PM;

using Ixrivan.Engine;

using Microsoft.Xna.Framework;

namespace ParkingMania
{
	public static class Version
	{
		#region Variables

		public static bool IsPaid { get { 
				#if PRO_VERSION
					return true;
				#endif
				return false;
			}
		}

		public static bool IsHD { get { 
				#if HD_CONTENT
					return true;
				#endif
				return false;
			}
		}

		public static bool IsTest { get { 
				#if TEST_VERSION
					return true;
				#endif
				return false;
			}
		}

		public static AndroidStore AndroidStore
		{
			get {
				AndroidStore? store = null;
				if (Platform.IsAndroid) {
					store = AndroidStore.GPlay;
				}
				return store.Value;
			}
		}

		public static GPlayRegion GPlayRegion
		{
			get {
				GPlayRegion? region = null;
				if (Platform.IsAndroid) {
					region = GPlayRegion.ROW;
					if (!region.HasValue && IsTest) {
						region = GPlayRegion.ROW;
					}
				}
				return region.Value;
			}
		}

		public static bool IsOnline { get { 
				#if ONLINE
					return true;
				#endif
				return false;
			}
		}

		public static string StoreLink
		{
			get {
				string link;
				if (Platform.IsIOS) {
					link = "https://itunes.apple.com/app/id";
					if (!IsHD) {
						link += IsPaid ? "329887910" : "466260931";
					} else {
						link += IsPaid ? "369652276" : "449872707";
					}
					
				} else if (Platform.IsAndroid) {
					switch (AndroidStore) {
					case AndroidStore.GPlay:
						link = "market://details?id=";
						break;
					case AndroidStore.Samsung:
						link = "samsungapps://ProductDetail/";
						break;
					default:
						throw new InvalidOperationException();
					}
					link += Game.Activity.PackageName;
				} else {
					link = "https://itunes.apple.com/app/id329887910";
				}
				return link;
			}
		}

		public static string AppVersion
		{
			get {
				var version = "2.3.0";
				if(!Platform.IsIOS && Platform.IsAndroid) {
					var activity = Game.Activity;
					var androidInfo = activity.PackageManager.GetPackageInfo(activity.PackageName, 0);
					version = androidInfo.VersionName;
				}
				return version;
			}
		}

		#endregion
	}
}
