/*
 * Attaches one converter Type to a class, struct, enum or interface; only once per target and not
 * inherited.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data {

	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false, Inherited = false )]
	public sealed class DbTypeConverterAttribute : Attribute {
		private readonly Type m_type;

		public DbTypeConverterAttribute( Type type ) {
			// Null throws when reflection instantiates the attribute.
			if ( type == null ) { throw new ArgumentNullException( "type" ); }
			m_type = type;
		}

		public Type Type {
			get { return m_type; }
		}
	}

}
