using System;

namespace DORRINIA.LP.LayeredArch
{
	/// <summary>
	/// A deferred field with key and value mapping.
	/// </summary>
	/// <typeparam name="TField">The type of the field's value.</typeparam>
	/// <typeparam name="TKey">The type of the key associated with the value.</typeparam>
	internal sealed class KeyedDeferredField<TField, TKey> : IKeyedDeferredField<TField, TKey>
	{
		/// <summary>
		/// Before initialization the key is the one passed to the constructor; afterwards it is
		/// always derived from the current value, so changing Value can change Key.
		/// </summary>
		public TKey Key
		{
			get
			{
				lock ( m_lock )
				{
					return m_isInit
						? m_keySelector( m_value )
						: m_initializerKey;
				}
			}
		}

		public TField Value
		{
			get
			{
				lock ( m_lock )
				{
					// Reading the value triggers the initializer once, under the lock, so
					// concurrent readers never run it twice.
					if ( !m_isInit )
						Initialize();

					return m_value;
				}
			}
			set
			{
				lock ( m_lock )
				{
					// The setter loads the initial value first so that Modified is measured
					// against it and not against an unloaded default.
					if ( !m_isInit )
						Initialize();

					if ( !m_equalityComparison( m_value, value ) )
					{
						m_value = value;
						// Setting the value back to the initial one clears Modified again; for
						// example initial 5, set 7 gives true, set 5 gives false.
						m_modified = !m_equalityComparison( m_initialValue, m_value );
					}
				}
			}
		}

		public TField InitialValue
		{
			get
			{
				lock ( m_lock )
				{
					if ( !m_isInit )
						Initialize();

					return m_initialValue;
				}
			}
		}

		public bool Modified
		{
			get
			{
				lock ( m_lock )
				{
					// An uninitialized field reports unmodified without running the initializer.
					return m_isInit ? m_modified : false;
				}
			}
		}

		public bool IsInitialized
		{
			get
			{
				lock ( m_lock )
				{
					return m_isInit;
				}
			}
		}

		/// <summary>
		/// Create an INITIALIZED keyed deferred field.
		/// </summary>
		internal KeyedDeferredField(
			TField value,
			Func<TField, TKey> keySelector,
			EqualityComparison<TField> equalityComparison
			)
		{
			if ( keySelector == null )
				throw new ArgumentNullException( "keySelector" );

			if ( equalityComparison == null )
				throw new ArgumentNullException( "equalityComparison" );

			m_keySelector = keySelector;
			m_initialValue = value;
			m_value = value;
			m_modified = false;
			m_equalityComparison = equalityComparison;

			// This constructor leaves no initializer to call, so it marks the field initialized at
			// once and installs the throwing placeholder.
			SetInitialized();
		}

		/// <summary>
		/// Create an UNINITIALIZED keyed deferred field.
		/// </summary>
		internal KeyedDeferredField(
			TKey initializerKey,
			Func<TKey, TField> initializer,
			Func<TField, TKey> keySelector,
			EqualityComparison<TField> equalityComparison
			)
		{
			if ( initializer == null )
				throw new ArgumentNullException( "initializer" );

			if ( keySelector == null )
				throw new ArgumentNullException( "keySelector" );

			if ( equalityComparison == null )
				throw new ArgumentNullException( "equalityComparison" );

			m_initializer = initializer;
			m_initializerKey = initializerKey;
			m_keySelector = keySelector;
			m_equalityComparison = equalityComparison;
		}

		/// <summary>
		/// Initializes the keyed deferred field to the specified value in a thread safe way.
		///
		/// If the field is initialized when calling this method, it will be reset as if
		/// it had been initialized again.
		/// </summary>
		/// <param name="value">The value to initialize the field to.</param>
		public void Initialize( TField value )
		{
			lock ( m_lock )
			{
				m_initialValue = value;
				m_value = value;
				m_modified = false;

				SetInitialized();
			}
		}

		public bool Initialize( TField value, bool onlyIfNotInitialized )
		{
			lock ( m_lock )
			{
				// With onlyIfNotInitialized false this always resets, discarding any pending
				// modification.
				if ( !onlyIfNotInitialized || !m_isInit )
				{
					m_initialValue = value;
					m_value = value;
					m_modified = false;

					SetInitialized();
					return true;
				}
				return false;
			}
		}

		public bool Initialize( Func<TField> valueFetcher, bool onlyIfNotInitialized )
		{
			lock ( m_lock )
			{
				if ( !onlyIfNotInitialized || !m_isInit )
				{
					// The fetcher runs inside the lock, so a slow or reentrant fetcher blocks
					// every other member of this field.
					var value = valueFetcher();

					m_initialValue = value;
					m_value = value;
					m_modified = false;

					SetInitialized();
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Commit a modification to the database (if an intialized field).
		/// </summary>
		public void CommitChanges()
		{
			lock ( m_lock )
			{
				// Commit and rollback are no-ops before initialization, so they never trigger a
				// load.
				if ( m_isInit )
				{
					m_initialValue = m_value;
					m_modified = false;
				}
			}
		}

		/// <summary>
		/// Roll a modification back to the initial value from the database (if an
		/// intialized field).
		/// </summary>
		public void RollbackChanges()
		{
			lock ( m_lock )
			{
				if ( m_isInit )
				{
					m_value = m_initialValue;
					m_modified = false;
				}
			}
		}

		// NOTE: this function relies on the caller to have acquired the lock
		// before calling this member function.
		private void Initialize()
		{
			// Callers must hold m_lock; this goes through the public Initialize, which takes the
			// same lock again, allowed because Monitor locks are reentrant.
			Initialize( m_initializer( m_initializerKey ));
		}

		// NOTE: this function relies on the caller to have acquired the lock
		// before calling this member function.
		private void SetInitialized()
		{
			m_isInit = true;
			// The initializer is replaced so the delegate and anything it captured can be
			// released, and any later attempt to use it throws instead of reloading.
			m_initializer = key => { throw new InvalidOperationException( "Invalid application state." ); };
		}

		private readonly object m_lock = new object();

		private TKey m_initializerKey;
		private Func<TKey, TField> m_initializer;
		private Func<TField, TKey> m_keySelector;
		private bool m_isInit;
		private TField m_initialValue;
		private TField m_value;
		private bool m_modified;
		private EqualityComparison<TField> m_equalityComparison;
	}
}
