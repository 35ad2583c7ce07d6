using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

using DORRINIA.Core.Comparisons;
using DORRINIA.LP.Logging;

namespace DORRINIA.Core.Reflection {
	/// <summary>
	/// Used to create generic types, from generic type definitions.  Similar to the Activator
	/// class, but for generic types.
	/// </summary>
	public static class GenericTypeFactory {

		/// <summary>
		/// Each TypeKey maps to a constructed type, or to null when construction failed, so a
		/// failed combination is not retried on later calls either.
		/// </summary>
		private static readonly LP.Logging.ILogger m_log = LP.Logging.LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

		// Used to track types created from this factory, to reuse when possible
		private static readonly object m_lock = new object();
		private static readonly Dictionary<TypeKey, Type> m_types = new Dictionary<TypeKey, Type>();

		/// <summary>
		/// Attempts to make a generic type, from a particular generic type definition using the specified
		/// set of generic type arguments.
		/// For example, this method can be used to create the generic type Dictionary&lt;Int32, Boolean&gt;
		/// from the type definition typeof(Dictionary&lt;,&gt;) and the generic type arguments Int32 and Boolean.
		/// </summary>
		/// <param name="genericTypeDefinition">The generic type definition used to construct the generic type.</param>
		/// <param name="genericTypeArguments">The generic type arguments used to construct the generic type.</param>
		/// <param name="genericType">The generic type instance, if one could be constructed; <code>null</code> otherwise.</param>
		/// <returns><code>true</code> if a generic type instance was constructed from the specified generic type definition
		/// and generic type arguments; <code>false</code> otherwise (generic type's arity did not match the number of
		/// generic type arguments, one or more of the generic type arguments did not satisfy the constraints of the
		/// corresponding generic type parameter, etc.).</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if <code>genericTypeDefinition</code> or
		/// <code>genericTypeArguments</code> is <code>null</code>.</exception>
		/// <exception cref="System.ArgumentException">Thrown if <code>genericTypeDefinition</code> is not a
		/// generic type definition, <code>genericTypeArguments</code> is empty, or one or more values in
		/// <code>genericTypeArguments</code> are <code>null</code>.</exception>
		public static bool TryCreate(
			Type genericTypeDefinition,
			Type[] genericTypeArguments,
			out Type genericType
		) {

			if ( genericTypeDefinition == null ) {

				throw new ArgumentNullException( "genericTypeDefinition" );

			}

			if ( !genericTypeDefinition.IsGenericTypeDefinition ) {

				throw new ArgumentException( "The type is not a generic type definition.", "genericTypeDefinition" );

			}

			if ( genericTypeArguments == null ) {

				throw new ArgumentNullException( "genericTypeArguments" );

			}

			if ( genericTypeArguments.Length == 0 ) {

				throw new ArgumentException( "There were no generic type arguments provided.", "genericTypeArguments" );

			}

			for ( var i = 0; i < genericTypeArguments.Length; ++i ) {

				Type genericTypeArgument = genericTypeArguments[ i ];

				if ( genericTypeArgument == null ) {

					throw new ArgumentException( "The generic type arguments cannot contain null types.", "genericTypeArguments" );

				}

			}

			// The key holds a copy of the caller's array, so a caller that refills its array
			// afterwards leaves the keys already stored in the cache as they were.
			var key = new TypeKey( genericTypeDefinition, (Type[])genericTypeArguments.Clone() );

			// The dictionary is only read or written under this lock; CreateTypeOrNull also runs
			// inside it, so a given key is built at most once.
			lock ( m_lock ) {

				genericType = m_types.GetValueOrAdd( key, () => CreateTypeOrNull( genericTypeDefinition, genericTypeArguments ) );

			}

			// A null stored in the cache means the arguments did not fit the definition, for
			// example the wrong count or a broken constraint.
			return genericType != null;

		}

		private static Type CreateTypeOrNull(
			Type genericTypeDefinition,
			Type[] genericTypeArguments
		) {

			// The names are joined only for the debug message; for Int32 and Boolean it reads
			// "System.Int32, System.Boolean".
			var arguments = new StringBuilder( capacity: 128 );
			var seperator = String.Empty;

			for ( var i = 0; i < genericTypeArguments.Length; i++ ) {

				Type argument = genericTypeArguments[ i ];

				arguments.Append( seperator );
				arguments.Append( argument.FullName );

				seperator = ", ";

			}

			// Any failure from MakeGenericType is logged at debug level and turned into null, so
			// TryCreate reports false rather than throwing.
			try {

				Type genericType = genericTypeDefinition.MakeGenericType( genericTypeArguments );
				return genericType;

			} catch ( Exception ex ) {

				m_log.DebugFormat(
					exception: ex,
					format: "Failed to create generic type from {0} with arguments [ {1} ].",
					args: new object[] {
						genericTypeDefinition.FullName,
						arguments.ToString()
					}
				);

				return null;

			}

		}

		/// <summary>
		/// Equal keys need the same definition and the same arguments in the same order.
		/// </summary>
		private sealed class TypeKey : IEquatable<TypeKey> {

			private readonly Type m_genericTypeDefinition;
			private readonly Type[] m_genericTypeArguments;

			internal TypeKey(
				Type genericTypeDefinition,
				Type[] genericTypeArguments
			) {

				m_genericTypeDefinition = genericTypeDefinition;
				m_genericTypeArguments = genericTypeArguments;

			}

			#region IEquatable<TypeKey> Members
			public bool Equals( TypeKey other ) {

				if ( !m_genericTypeDefinition.Equals( other.m_genericTypeDefinition ) ) {

					return false;

				}

				var areEqual = ArrayComparer.AreEqual(
					m_genericTypeArguments,
					other.m_genericTypeArguments,
					( x, y ) => x.Equals( y )
				);

				return areEqual;

			}
			#endregion IEquatable<TypeKey> Members

			public override bool Equals( object obj ) {

				var typeKey = obj as TypeKey;
				if ( typeKey != null ) {

					var isEqual = Equals( typeKey );
					return isEqual;

				} else return false;


			}

			/// <summary>
			/// XOR ignores order, so Dictionary&lt;int,bool&gt; and Dictionary&lt;bool,int&gt; get
			/// the same hash; Equals still tells them apart.
			/// </summary>
			public override int GetHashCode() {

				var hashCode = m_genericTypeDefinition.GetHashCode();

				for ( int i = 0; i < m_genericTypeArguments.Length; ++i ) {

					hashCode ^= m_genericTypeArguments[ i ].GetHashCode();

				}

				return hashCode;

			}

		}

	}

}
