using System;
using System.Reflection;

namespace DORRINIA.Core.Reflection {
	/// <summary>
	/// Creates nullable values for value types through reflection
	/// </summary>
	public static class NullableFactory {
		static readonly MethodInfo m_createHelper;

		/// <summary>
		/// Bind in reflection for the null type
		/// </summary>
		static NullableFactory() {
			// Looked up by name once; renaming CreateHelper leaves this null.
			m_createHelper = typeof( NullableFactory ).GetMethod( "CreateHelper", BindingFlags.Static | BindingFlags.NonPublic );
		}

		/// <summary>
		/// Convert the value into a nullable type
		/// </summary>
		public static object Create( Type type, object value ) {
			Converter<object, object> converter = CreateConverter( type );
			object result = converter( value );
			return ( result );
		}


		/// <summary>
		/// Creates a converter that wraps values of the given type in a nullable
		/// </summary>
		public static Converter<object, object> CreateConverter( Type type ) {
			// type must be a non-nullable value type, or the struct constraint makes
			// MakeGenericMethod throw ArgumentException. Each value must be of that type, or
			// Invoke throws.
			MethodInfo method = m_createHelper.MakeGenericMethod( type );
			Converter<object, object> result = ( value ) => {
				object obj = method.Invoke( null, new[] { value } );
				return ( obj );
			};

			return ( result );
		}

		/// <summary>
		/// Wraps the value in a nullable of its type
		/// </summary>
		private static Nullable<T> CreateHelper<T>( T value ) where T : struct {
			// A Nullable with a value boxes to the plain value, so callers receive a boxed T, not
			// a boxed T?.
			var result = new Nullable<T>( value );
			return ( result );
		}
	}
}
