using System;

namespace DORRINIA.LP.LayeredArch
{
	/// <summary>
	/// Change-tracking field that starts initialized; Modified is true only while Value differs
	/// from InitialValue under the supplied comparison.
	/// </summary>
	internal sealed class Field<T> : IField<T>
	{
		public T Value
		{
			get
			{
				lock( m_lock )
				{
					return m_value;
				}
			}
			set
			{
				lock( m_lock )
				{
					// Assigning an equal value does nothing, so it cannot flip Modified.
					if( !m_equalityComparison( m_value, value ) )
					{
						m_value = value;
						// Modified is recomputed from the initial value, so undoing an edit by
						// hand clears it.
						m_modified = !m_equalityComparison( m_initialValue, m_value );
					}
				}
			}
		}

		public T InitialValue
		{
			get
			{
				lock( m_lock )
				{
					return m_initialValue;
				}
			}
		}

		public bool Modified
		{
			get
			{
				lock( m_lock )
				{
					return m_modified;
				}
			}
		}

		/// <summary>
		/// Create an uninitialized field.
		/// </summary>
		internal Field( EqualityComparison<T> equalityComparison )
			: this( default( T ), equalityComparison ) { }

		/// <summary>
		/// Create an initialized field.
		/// </summary>
		internal Field( T value, EqualityComparison<T> equalityComparison )
		{
			if( equalityComparison == null )
				throw new ArgumentNullException( "equalityComparison" );

			m_initialValue = value;
			m_value = value;
			m_modified = false;
			m_equalityComparison = equalityComparison;
		}

		/// <summary>
		/// Initializes the field to the specified value in a thread safe way.
		///
		/// If the field is initialized when calling this method, it will be reset as if
		/// it had been initialized again.
		/// </summary>
		/// <param name="value">The value to initialize the field to.</param>
		public void Initialize( T value )
		{
			lock( m_lock )
			{
				m_initialValue = value;
				m_value = value;
				m_modified = false;
			}
		}

		/// <summary>
		/// Commit a modification to the database (if an intialized field).
		/// </summary>
		public void CommitChanges()
		{
			lock( m_lock )
			{
				m_initialValue = m_value;
				m_modified = false;
			}
		}

		/// <summary>
		/// Roll a modification back to the initial value from the database (if an
		/// intialized field).
		/// </summary>
		public void RollbackChanges()
		{
			lock( m_lock )
			{
				m_value = m_initialValue;
				m_modified = false;
			}
		}

		private readonly object m_lock = new object();

		private T m_initialValue;
		private T m_value;
		private bool m_modified;
		private EqualityComparison<T> m_equalityComparison;
	}
}
