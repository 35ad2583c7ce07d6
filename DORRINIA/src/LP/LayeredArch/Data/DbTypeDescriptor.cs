/*
 * Finds the database type converter for a type. A Nullable<T> is first reduced to T. Then the
 * first DbTypeConverterAttribute declared directly on that type, not inherited, names a type that
 * is created with its parameterless constructor.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data {
	public static class DbTypeDescriptor {
		public static bool TryGetConverter( Type type, out DbTypeConverter converter ) {
			Type conversionType = Nullable.GetUnderlyingType( type );
			if( conversionType != null ) {
				type = conversionType;
			}

			object[] attributes = type.GetCustomAttributes( typeof( DbTypeConverterAttribute ), false );
			if( attributes.Length > 0 ) {
				var converterAttribute = (DbTypeConverterAttribute)attributes[ 0 ];
				object obj = Activator.CreateInstance( converterAttribute.Type );

				converter = (DbTypeConverter)obj;
				return true;
			} else {
				converter = null;
				return false;
			}
		}
	}
}
