/*
 * Wraps a value of T for both XML serialization and ISerializable serialization. XML reading,
 * writing and schema are delegated to the IXmlSerializer type named by an XmlSerializerAttribute
 * on T. The static constructor looks that type up once per closed T, looking through Nullable<T>
 * to its underlying type. Each instance constructor creates a serializer from it and throws
 * NotSupportedException when the attribute is missing or the type does not implement
 * IXmlSerializer. Implicit conversions let T and the wrapper stand in for each other.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DORRINIA.Core.Xml.Serialization
{
    [Serializable]
    public sealed class XmlSerializable<T>
        : IXmlSerializable,
          ISerializable
    {
        private static Type m_xmlSerializerType;

        static XmlSerializable()
        {
            m_xmlSerializerType = null;
            var tType = typeof( T );
            if( tType.IsGenericType )
            {
                // Nullable.GetUnderlyingType returns null for generic types other than
                // Nullable<T>, so those types keep their own attributes; for int? the attribute is
                // read from int.
                var underlyingType = Nullable.GetUnderlyingType( tType );
                if( underlyingType != null )
                {
                    tType = underlyingType;
                }
            }

            // Passing false skips inherited attributes, and when several are present only the
            // first returned is used.
            var attributes = tType.GetCustomAttributes( typeof( XmlSerializerAttribute ), false );

            if( attributes.Length > 0 )
            {
                XmlSerializerAttribute xmlSerializerAttribute;
                xmlSerializerAttribute = (XmlSerializerAttribute)attributes[0];
                m_xmlSerializerType = xmlSerializerAttribute.Type;
            }
        }

        [NonSerialized]
        private readonly IXmlSerializer m_serializer = null;

        private T m_value;

        public XmlSerializable()
        {
            if( m_xmlSerializerType == null )
            {
                string message = string.Format(
                    "The type {0} is not marked with a {1} attribute.",
                    typeof( T ).FullName,
                    typeof( XmlSerializerAttribute ).FullName
                );
                throw new NotSupportedException( message );
            }

            // This call needs the serializer type to have a public parameterless constructor, and
            // each wrapper gets its own serializer.
            var tmpSerializer = Activator.CreateInstance( m_xmlSerializerType );
            if( tmpSerializer is IXmlSerializer )
            {
                m_serializer = (IXmlSerializer)tmpSerializer;
            }
            else
            {
                string message = string.Format(
                    "The type {0} does not implement the {1} interface.",
                    m_xmlSerializerType,
                    typeof( IXmlSerializer )
                );
                throw new NotSupportedException( message );
            }
        }

        public XmlSerializable( T value )
            : this()
        {
            this.m_value = value;
        }

        /// <summary>
        /// Chaining to this() rebuilds the serializer, which GetObjectData does not store; the
        /// value is read under the same Value key that GetObjectData writes.
        /// </summary>
        private XmlSerializable(SerializationInfo info, StreamingContext context)
            :this()
        {
            m_value = (T)info.GetValue("Value", typeof(T));
        }

        public T Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return m_serializer.GetSchema( m_value );
        }

        void IXmlSerializable.ReadXml( XmlReader reader )
        {
            // The object the serializer returns is cast to T, so a serializer that yields another
            // type causes an InvalidCastException here.
            m_value = (T)m_serializer.ReadXml( reader );
        }

        void IXmlSerializable.WriteXml( XmlWriter writer )
        {
            m_serializer.WriteXml( writer, m_value );
        }

        public static implicit operator XmlSerializable<T>( T item )
        {
            return new XmlSerializable<T>( item );
        }

        public static implicit operator T( XmlSerializable<T> item )
        {
            return item.m_value;
        }

        /// <summary>
        /// Compares the wrapped value with obj, or with obj's wrapped value when obj is a wrapper
        /// too; a null value throws here and in GetHashCode and ToString.
        /// </summary>
        public override bool Equals( object obj )
        {
            var other = obj as XmlSerializable<T>;
            return m_value.Equals( other != null ? other.m_value : obj );
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        public override string ToString()
        {
            return m_value.ToString();
        }

        void ISerializable.GetObjectData( SerializationInfo info, StreamingContext context )
        {
            info.AddValue( "Value", m_value );
        }
    }
}
