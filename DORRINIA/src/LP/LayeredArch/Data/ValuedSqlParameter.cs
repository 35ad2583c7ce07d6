/*
 * Named SQL parameter holding a typed value. Its interface view reports typeof(T) as the value
 * type, so the declared type stays known even when the value is null.
 */
using System;

namespace DORRINIA.LP.LayeredArch.Data {
	public sealed class ValuedSqlParameter<T> : SqlParameter, IValuedSqlParameter {

		private readonly T m_value;

		internal ValuedSqlParameter( string name, T value ) : base( name ) {
			m_value = value;
		}

		public T Value {
			get { return m_value; }
		}

		string IValuedSqlParameter.Name {
			get { return Name; }
		}

		object IValuedSqlParameter.Value {
			get { return Value; }
		}

		Type IValuedSqlParameter.ValueType {
			get { return typeof( T ); }
		}
	}

}
