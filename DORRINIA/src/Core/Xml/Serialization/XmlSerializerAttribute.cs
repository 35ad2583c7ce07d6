using System;

namespace DORRINIA.Core.Xml.Serialization {
	/// <summary>
	/// Specifies a serializer type for a class, struct or enum.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum,
		AllowMultiple = false,
		Inherited = false
	)]
	public sealed class XmlSerializerAttribute : Attribute {
		
		/// <summary>
		/// Set once in the constructor and never null.
		/// </summary>
		private readonly Type m_type;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="XmlSerializerAttribute"/> class.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <exception cref="System.ArgumentNullException">type</exception>
		public XmlSerializerAttribute( Type type ) {
			if( type == null ) {
				throw new ArgumentNullException( "type" );
			}
			m_type = type;
		}
		/// <summary>
		/// Gets the type of the serializer.
		/// </summary>
		public Type Type {
			get { return m_type; }
		}
	}
}
