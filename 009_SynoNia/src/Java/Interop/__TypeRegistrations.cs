/*
 * Registers empty package and lookup lists with TypeManager, and Lookup maps a Java type name
 * through a mapping table to a .NET Type, or returns null when there is no mapping.
 */
namespace Java.Interop
{
	internal class __TypeRegistrations
	{
		public static void RegisterPackages ()
		{
			Java.Interop.TypeManager.RegisterPackages (
				new string[]{
				},
				new System.Converter<string,System.Type>[]{
				}
			);
		}

		static System.Type Lookup (string[] mappings, string javaType)
		{
			string type = Java.Interop.TypeManager.LookupTypeMapping (mappings, javaType);
			if (type == null) {
				return null;
			}

			return System.Type.GetType (type);
		}
	}
}
