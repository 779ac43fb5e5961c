/*
 * Lets the Android runtime turn JNI class names in one Java package into managed types:
 * RegisterPackages gives TypeManager the package prefix and a converter, which looks the name up
 * in a cached table and loads the match with Type.GetType.
 */
using System;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {
		static string[] package_com_zalrizo_termsnativeplugin_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
		new string[] {
			"com/zalrizo/termsnativeplugin",
		}, new Converter<string, Type>[] {
			new Converter<string, Type> (lookup_com_zalrizo_termsnativeplugin_package),
		}
	)
;
		}

		/// <param name="javaType">A string containing the full JNI type name, ex: "java/lang/Object", using '/' cdecl separators</param>
		static Type Lookup (string[] mappings, string javaType)
		{
			var managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			// A name missing from the table yields null.
			if (managedType == null)
				return null;
			return Type.GetType (managedType);
		}


		static Type lookup_com_zalrizo_termsnativeplugin_package (string klass)
		{
			// The table is built on the first lookup and then reused; each entry is a JNI name and
			// a managed type name joined by a colon.
			if (package_com_zalrizo_termsnativeplugin_mappings == null) {
				package_com_zalrizo_termsnativeplugin_mappings = new string[] {
					"com/zalrizo/termsnativeplugin/TermsNative:GaldeLio.Android.TermsNative",
					"com/zalrizo/termsnativeplugin/TermsNative$NativeListener:GaldeLio.Android.TermsNative/NativeListener",
				};
			}
			return Lookup (package_com_zalrizo_termsnativeplugin_mappings, klass);
		}
	}
}
