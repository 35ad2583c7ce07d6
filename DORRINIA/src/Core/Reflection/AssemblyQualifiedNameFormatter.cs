using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace DORRINIA.Core.Reflection {

	/// <summary>
	/// Formats type name by outputting a valid assembly qualified name.
	/// </summary>
	public sealed class AssemblyQualifiedNameFormatter {

		private readonly AssemblyNameFormattingOptions m_options;

		public AssemblyQualifiedNameFormatter( AssemblyNameFormattingOptions options ) {
			m_options = options;
		}

		/// <summary>
		/// Options other than Default produce a name with only the simple assembly name, without
		/// version, culture or key. For example List&lt;int&gt; becomes
		/// System.Collections.Generic.List`1[[System.Int32,mscorlib]],mscorlib.
		/// </summary>
		public string FormatName( Type type ) {

			if( m_options == AssemblyNameFormattingOptions.Default ) {
				return type.AssemblyQualifiedName;
			}

			var sb = new StringBuilder( type.AssemblyQualifiedName.Length );
			FormatName( type, sb );

			return sb.ToString();
		}

		#region Private Methods

		private void FormatName( Type type, StringBuilder sb ) {

			// The namespace is always fully qualified

			if( !string.IsNullOrEmpty( type.Namespace ) ) {
				sb.Append( type.Namespace );
				sb.Append( "." );
			}

			if( type.IsArray ) {

				// If it's an array, then it has an element type...

				// For nested arrays like int[][], each level is rendered with its own rank, so a
				// rank-2 array int[,] becomes [,]. The innermost level is written first, as
				// in the runtime's own names.

				Type elementType = type;
				var ranks = new List<int>();

				while( elementType.IsArray ) {
					ranks.Add( elementType.GetArrayRank() );
					elementType = elementType.GetElementType();
				}

				AppendTypeName( elementType, sb );

				for( int i = ranks.Count - 1; i >= 0; i-- ) {
					sb.Append( "[" );
					sb.Append( ',', ranks[i] - 1 );
					sb.Append( "]" );
				}
			}
			else {

				// Otherwise it's a normal type - which may
				// have generic parameters or be nested

				AppendTypeName( type, sb );
			}

			sb.Append( "," );
			AppendAssemblyName( type, sb );
		}

		private void AppendTypeName( Type type, StringBuilder sb ) {
			AppendTypeName( type, sb, ignoreGenerics: false );
		}

		private void AppendTypeName( Type type, StringBuilder sb, bool ignoreGenerics ) {

			// Note, we don't use .FullName here because it is
			// completely fucked - everything is different than you'd expect :)

			if( type.IsGenericType && !type.IsGenericTypeDefinition && !ignoreGenerics ) {

				// Type with generic parameters

				Type genericTypeDefinition = type.GetGenericTypeDefinition();

				// Recursively call the method for the generic type definition with generics disabled, resulting
				// in an output like "List`1"
				AppendTypeName( genericTypeDefinition, sb, ignoreGenerics: true );
				sb.Append( "[" );

				Type[] genericParameters = type.GetGenericArguments();

				for( int i = 0; i < genericParameters.Length; i++ ) {

					if( i > 0 ) {
						sb.Append( "," );
					}

					sb.Append( "[" );

					// Each generic argument is written with its own namespace and assembly, inside
					// brackets.
					FormatName( genericParameters[i], sb );

					sb.Append( "]" );
				}

				sb.Append( "]" );
			}
			else if( type.IsNested ) {

				// Nested type

				Type declaringType = type.DeclaringType;

				// ignoreGenerics is passed on so a definition's declaring type does not expand its
				// arguments.
				AppendTypeName( declaringType, sb, ignoreGenerics );
				sb.Append( "+" );
				AppendRawTypeName( type, sb );
			}
			else {
				AppendRawTypeName( type, sb );
			}
		}

		private void AppendRawTypeName( Type type, StringBuilder sb ) {
			sb.Append( type.Name );
		}

		private void AppendAssemblyName( Type type, StringBuilder sb ) {

			AssemblyName assemblyName = type.Assembly.GetName();
			sb.Append( assemblyName.Name );
		}

		#endregion
	}
}
