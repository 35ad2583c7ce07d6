/*
 * Provides generic extension methods over Attribute.GetCustomAttribute and GetCustomAttributes for
 * assemblies, members, modules and parameters, so callers get results typed as T without casting.
 * The Try forms return false and a null attribute when none matches, and the other forms return
 * arrays. Overloads without an inherit flag use the framework default for that element kind, which
 * for MemberInfo searches base members.
 */
using System;
using System.Reflection;

namespace DORRINIA.Core.Reflection {
	public static class AttributeUtility {
		/// <summary>
		/// Attribute.GetCustomAttribute returns null when nothing matches and throws
		/// AmbiguousMatchException when more than one attribute of type T, or of a type derived
		/// from it, is applied.
		/// </summary>
		public static bool TryGetCustomAttribute<T>( this Assembly element, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ) );
			return ( attribute != null );
		}

		public static bool TryGetCustomAttribute<T>( this MemberInfo element, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ) );
			return ( attribute != null );
		}

		public static bool TryGetCustomAttribute<T>( this Module element, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ) );
			return ( attribute != null );
		}

		public static bool TryGetCustomAttribute<T>( this ParameterInfo element, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ) );
			return ( attribute != null );
		}

		/// <summary>
		/// The inherit flag is passed straight to the framework, which decides whether ancestors
		/// are searched for this kind of element.
		/// </summary>
		public static bool TryGetCustomAttribute<T>( this Assembly element, bool inherit, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ), inherit );
			return ( attribute != null );
		}

		public static bool TryGetCustomAttribute<T>( this MemberInfo element, bool inherit, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ), inherit );
			return ( attribute != null );
		}

		public static bool TryGetCustomAttribute<T>( this Module element, bool inherit, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ), inherit );
			return ( attribute != null );
		}

		public static bool TryGetCustomAttribute<T>( this ParameterInfo element, bool inherit, out T attribute )
			where T : Attribute {
			attribute = (T)Attribute.GetCustomAttribute( element, typeof( T ), inherit );
			return ( attribute != null );
		}

		/// <summary>
		/// The cast to T[] relies on the runtime element type of the returned array being the
		/// requested type; when nothing matches, the result is an empty array, not null.
		/// </summary>
		public static T[] GetCustomAttributes<T>( this Assembly element )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ) );
		}

		public static T[] GetCustomAttributes<T>( this MemberInfo element )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ) );
		}

		public static T[] GetCustomAttributes<T>( this Module element )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ) );
		}

		public static T[] GetCustomAttributes<T>( this ParameterInfo element )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ) );
		}

		public static T[] GetCustomAttributes<T>( this Assembly element, bool inherit )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ), inherit );
		}

		public static T[] GetCustomAttributes<T>( this MemberInfo element, bool inherit )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ), inherit );
		}

		public static T[] GetCustomAttributes<T>( this Module element, bool inherit )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ), inherit );
		}

		public static T[] GetCustomAttributes<T>( this ParameterInfo element, bool inherit )
			where T : Attribute {
			return (T[])Attribute.GetCustomAttributes( element, typeof( T ), inherit );
		}
	}
}
