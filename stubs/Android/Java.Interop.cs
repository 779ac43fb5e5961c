// Stand-in for Mono.Android's Java.Interop.TypeManager: keeps the Java-package-to-managed-type
// registrations the bindings' __TypeRegistrations make; nothing asks for them without a Java VM.
using System;
using System.Collections.Generic;

namespace Java.Interop
{
	public static class TypeManager
	{
		static readonly Dictionary<string, Converter<string, Type>> _packages = new Dictionary<string, Converter<string, Type>>();

		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
			lock (_packages)
			{
				for (int i = 0; i < packages.Length && i < lookups.Length; i++)
					_packages[packages[i]] = lookups[i];
			}
		}

		/// <summary>Finds the managed name in a list of "java/Name:Managed.Name" entries.</summary>
		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			if (mappings == null || javaType == null)
				return null;
			string prefix = javaType + ":";
			foreach (var entry in mappings)
			{
				if (entry != null && entry.StartsWith(prefix, StringComparison.Ordinal))
					return entry.Substring(prefix.Length);
			}
			return null;
		}
	}
}
