/*
 * Registers no Java packages, since both arrays are empty. Lookup maps a Java type name through
 * the given mappings to a managed Type, or returns null when the name is unmapped.
 */
using System;

namespace Java.Interop {

	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (new string [0], new Converter<string, Type> [0]);
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			string typeName = TypeManager.LookupTypeMapping (mappings, javaType);
			if (typeName == null)
				return null;
			return Type.GetType (typeName);
		}
	}
}
