using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Collections;

using DORRINIA.Core.Threading;

namespace DORRINIA.LP.Collections {

	/// <summary>
	/// A thread-safe dictionary.
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the value.</typeparam>
	public sealed class ThreadSafeDictionary<TKey,TValue> : IDictionary<TKey,TValue> {
		
		/// <summary>
		/// Every access to m_inner in this class is bracketed by m_lock, except where the
		/// enumerators and key/value views hand m_lock on so they can take it themselves.
		/// </summary>
		private readonly Dictionary<TKey,TValue> m_inner;
		/// <summary>
		/// Either a new ReaderWriterLockSlimAdapter per instance or a caller-supplied lock, which
		/// lets several dictionaries share one lock.
		/// </summary>
		private readonly IReaderWriterLock m_lock;
		
		public ThreadSafeDictionary() {
			m_inner = new Dictionary<TKey, TValue>();
			m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
		}
		public ThreadSafeDictionary( int capacity ) {
			m_inner = new Dictionary<TKey, TValue>( capacity );
			m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
		}
		public ThreadSafeDictionary( int capacity, IEqualityComparer<TKey> comparer ) {
			if( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			}
			
			m_inner = new Dictionary<TKey, TValue>( capacity, comparer );
			m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
		}
		public ThreadSafeDictionary( IEqualityComparer<TKey> comparer ) {
			if ( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			}
			m_inner = new Dictionary<TKey, TValue>( comparer );
			m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
		}
		public ThreadSafeDictionary( IEnumerable<KeyValuePair<TKey,TValue>> dictionary ) {
			if ( dictionary == null ) {
				throw new ArgumentNullException( "dictionary" );
			}
			// The source is materialised once so its length can size the inner dictionary and it
			// is read only a single time; a lazy sequence is not enumerated twice.
			var items = dictionary.ToArray();
			m_inner = new Dictionary<TKey, TValue>( items.Length );
			// A duplicate key in the source makes this throw, so the constructor fails before any
			// lock is assigned.
			m_inner.AddRange( items );
			m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
		}
		public ThreadSafeDictionary( IEnumerable<KeyValuePair<TKey,TValue>> dictionary, IEqualityComparer<TKey> comparer ) {
			if ( dictionary == null ) {
				throw new ArgumentNullException( "dictionary" );
			}
			if ( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			}
			var items = dictionary.ToArray();
			m_inner = new Dictionary<TKey, TValue>( items.Length, comparer );
			m_inner.AddRange( items );
			m_lock = new ReaderWriterLockSlimAdapter( new ReaderWriterLockSlim() );
		}

		public ThreadSafeDictionary( IReaderWriterLock readerWriterLock ) {
			if ( readerWriterLock == null ) {
				throw new ArgumentNullException( "readerWriterLock" );
			}
			m_inner = new Dictionary<TKey, TValue>();
			m_lock = readerWriterLock;
		}
		public ThreadSafeDictionary( int capacity, IReaderWriterLock readerWriterLock ) {
			if ( readerWriterLock == null ) {
				throw new ArgumentNullException( "readerWriterLock" );
			}
			m_inner = new Dictionary<TKey, TValue>( capacity );
			m_lock = readerWriterLock;
		}
		public ThreadSafeDictionary( int capacity, IEqualityComparer<TKey> comparer, IReaderWriterLock readerWriterLock ) {
			if( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			}
			if ( readerWriterLock == null ) {
				throw new ArgumentNullException( "readerWriterLock" );
			}
			
			m_inner = new Dictionary<TKey, TValue>( capacity, comparer );
			m_lock = readerWriterLock;
		}
		public ThreadSafeDictionary( IEqualityComparer<TKey> comparer, IReaderWriterLock readerWriterLock ) {
			if ( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			}
			if ( readerWriterLock == null ) {
				throw new ArgumentNullException( "readerWriterLock" );
			}
			m_inner = new Dictionary<TKey, TValue>( comparer );
			m_lock = readerWriterLock;
		}
		public ThreadSafeDictionary( IEnumerable<KeyValuePair<TKey,TValue>> dictionary, IReaderWriterLock readerWriterLock ) {
			if ( dictionary == null ) {
				throw new ArgumentNullException( "dictionary" );
			}
			if ( readerWriterLock == null ) {
				throw new ArgumentNullException( "readerWriterLock" );
			}
			var items = dictionary.ToArray();
			m_inner = new Dictionary<TKey, TValue>( items.Length );
			m_inner.AddRange( items );
			m_lock = readerWriterLock;
		}
		public ThreadSafeDictionary( IEnumerable<KeyValuePair<TKey,TValue>> dictionary, IEqualityComparer<TKey> comparer, IReaderWriterLock readerWriterLock ) {
			if ( dictionary == null ) {
				throw new ArgumentNullException( "dictionary" );
			}
			if ( comparer == null ) {
				throw new ArgumentNullException( "comparer" );
			}
			if ( readerWriterLock == null ) {
				throw new ArgumentNullException( "readerWriterLock" );
			}
			
			var items = dictionary.ToArray();
			m_inner = new Dictionary<TKey, TValue>( items.Length, comparer );
			m_inner.AddRange( items );
			m_lock = readerWriterLock;
		}

		/// <summary>
		/// Adds a key/value pair to the dictionary if the key does not already exist.
		/// </summary>
		/// <param name="key">The key of the element to add.</param>
		/// <param name="value">The value of the element to add.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the key
		/// is null.</exception>
		/// <exception cref="System.ArgumentException">Thrown if the key
		/// already exists in the dictionary.</exception>
		public void Add( TKey key, TValue value ) {
			// The value is wrapped in a function so both Add overloads share one check-then-add
			// path and one duplicate-key error.
			Add( key, () => value );
		}
		/// <summary>
		/// Determines whether the dictionary contains the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>true if the the key exists in the dictionary, false otherwise.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the key is null.</exception>
		public bool ContainsKey( TKey key ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			m_lock.EnterReadLock();
			try {
				return m_inner.ContainsKey( key );
			} finally {
				m_lock.ExitReadLock();
			}
		}
		/// <exception cref="System.ArgumentNullException">Thrown if the value
		/// is null.</exception>
		public bool ContainsValue( TValue value ) {
			if ( value == null ) {
				throw new ArgumentNullException( "value" );
			}
			m_lock.EnterReadLock();
			try {
				return m_inner.ContainsValue( value );
			} finally {
				m_lock.ExitReadLock();
			}
		}
		/// <summary>
		/// Gets an enumerable collection that contains the keys in the dictionary.
		/// Changes to the dictionary will be reflected in the returned
		/// collection as long as it is enumerated over at least once after such
		/// a change has occurred, but no guarantees are made when altering the
		/// dictionary during the enumeration of the collection (you will get a
		/// lovely InvalidOperationException).
		/// This collection is thread-safe.  Retrieving it guarantees that no
		/// writes can occur on it while reading it.
		/// 
		/// </summary>
		public ICollection<TKey> Keys {
			get {
				// The view wraps the live key collection together with m_lock rather than a copy,
				// so later changes show up on the next enumeration.
				return new ThreadSafeCollection<TKey>( m_inner.Keys, true, m_lock );
			}
		}
		/// <summary>
		/// Removes the value with the specified key from the dictionary.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>true if the specified key existed and the mapped value was removed,
		/// false otherwise.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the key
		/// is null.</exception>
		public bool Remove( TKey key ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			// First let's see if we even need to remove anything by checking
			// if the key is already in our dictionary.
			// We use an upgradeable lock here so that we can then perform the
			// write on the same lock without yielding (potentially) to another
			// thread and needing to first perform the contains check all over
			// again.
			m_lock.EnterUpgradeableReadLock();
			// Only one thread can hold the upgradeable lock at a time, so the key cannot vanish
			// between this ContainsKey check and the write below.
			try {
				bool removed = false;
				if ( m_inner.ContainsKey( key ) ) {
					// Ok, it looks like we need to remove it.
					m_lock.EnterWriteLock();
					try {
						// The result of the real removal is returned rather than assuming the
						// earlier check still holds.
						removed = m_inner.Remove( key ); // we should make sure it's actually removed
					} finally {
						m_lock.ExitWriteLock();
					}
				}
				return removed;
			} finally {
				m_lock.ExitUpgradeableReadLock();
			}

		}
		/// <exception cref="System.ArgumentNullException">Thrown if the key
		/// is null.</exception>
		public bool TryGetValue( TKey key, out TValue value ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}
			
			m_lock.EnterReadLock();
			try {
				return m_inner.TryGetValue( key, out value );
			} finally {
				m_lock.ExitReadLock();
			}
		}
		/// <summary>
		/// Gets an enumerable collection that contains the values in the dictionary.
		/// Changes to the dictionary will be reflected in the returned
		/// collection as long as it is enumerated over at least once after such
		/// a change has occurred, but no guarantees are made when altering the
		/// dictionary during the enumeration of the collection (you will get a
		/// lovely InvalidOperationException).
		/// This collection is thread-safe.  Retrieving it guarantees that no
		/// writes can occur on it while reading it.
		/// 
		/// </summary>
		public ICollection<TValue> Values {
			get {
				return new ThreadSafeCollection<TValue>( m_inner.Values, true, m_lock );
			}
		}

		/// <summary>
		/// Gets or sets the value for a given KEY.
		/// </summary>
		/// <param name="key">The key for the value to get or set.</param>
		/// <returns>The value for the given key.</returns>
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException"></exception>
		public TValue this[ TKey key ] {
			get {
				if ( key == null ) {
					throw new ArgumentNullException( "key" );
				}

				m_lock.EnterReadLock();
				try {
					return m_inner[ key ];
				} finally {
					m_lock.ExitReadLock();
				}
			}
			set {
				// The indexer setter overwrites or adds and never throws on a duplicate, unlike
				// Add.
				Set( key, () => value );
			}
		}
		
		/// <summary>
		/// Sets the value for a given key by either overwriting an existing key
		/// or adding a new key/value pair.
		/// </summary>
		/// <param name="key">The key to set.</param>
		/// <param name="value">The value to associate with the key.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if ... the key
		/// is null.</exception>
		public void Set( TKey key, TValue value ) {
			Set( key, () => value );
		}
		/// <summary>
		/// Sets the value for a given key by either overwriting an existing key
		/// or adding a new key/value pair.
		/// </summary>
		/// <param name="key">The key to set.</param>
		/// <param name="valueFetcher">Acquires the value to be inserted.
		/// This function will always be called prior to the insert so that
		/// if an exception is thrown no write will take place.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the key
		/// is null.</exception>
		/// <returns>The value associated with the set.</returns>
		public TValue Set( TKey key, Func<TValue> valueFetcher ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			m_lock.EnterWriteLock();
			try {
				// The fetcher runs under the write lock, so a slow fetcher blocks every reader and
				// writer until it returns.
				TValue newValue = valueFetcher(); // call the function first so if it fails no changes are made
				m_inner[ key ] = newValue;
				return newValue;
			} finally {
				m_lock.ExitWriteLock();
			}
		}
		/// <summary>
		/// Sets the value by either overwriting an existing key with the new key
		/// and value 
		/// </summary>
		/// <param name="valueFetcher">Acquires the value to be inserted.
		/// This function will always be called prior to the insert so that
		/// if an exception is thrown no write will take place.  It can also
		/// be used to create the key as well as the value.</param>
		/// <param name="keyGetter">The key.
		/// This function will be called after the call to valueFetcher.</param>
		/// <returns>The value associated with the set.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the
		/// keyGetter is null.</exception>
		public TValue Set( Func<TValue> valueFetcher, Func<TValue,TKey> keyGetter ) {
			if ( keyGetter == null ) {
				throw new ArgumentNullException( "keyGetter" );
			}

			m_lock.EnterWriteLock();
			try {
				TValue newValue = valueFetcher(); // call the function first so if it fails no changes are made
				// The key is computed from the produced value, so keyGetter runs only after
				// valueFetcher succeeds; a null key from keyGetter makes the inner indexer throw
				// while the lock is held, and the finally block still releases it.
				m_inner[ keyGetter( newValue ) ] = newValue;
				return newValue;
			} finally {
				m_lock.ExitWriteLock();
			}
		}

		public void Add(KeyValuePair<TKey, TValue> item) {
			Add( item.Key, item.Value );
		}
		public void Clear() {
			m_lock.EnterWriteLock();
			try {
				m_inner.Clear();
			} finally {
				m_lock.ExitWriteLock();
			}
		}
		public bool Contains(KeyValuePair<TKey, TValue> item) {
			// The explicit IDictionary view is needed because Dictionary implements the
			// KeyValuePair Contains, CopyTo, IsReadOnly and Remove members only explicitly;
			// Contains matches on both key and value.
			IDictionary<TKey,TValue> inner = m_inner;
			m_lock.EnterReadLock();
			try {
				return inner.Contains( item );
			} finally {
				m_lock.ExitReadLock();
			}
		}
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			IDictionary<TKey,TValue> inner = m_inner;
			m_lock.EnterReadLock();
			try {
				inner.CopyTo( array, arrayIndex );
			} finally {
				m_lock.ExitReadLock();
			}
		}
		public int Count {
			get {
				m_lock.EnterReadLock();
				try {
					return m_inner.Count;
				} finally {
					m_lock.ExitReadLock();
				}
			}
		}
		public bool IsReadOnly {
			get {
				IDictionary<TKey,TValue> inner = m_inner;
				m_lock.EnterReadLock();
				try {
					return inner.IsReadOnly;
				} finally {
					m_lock.ExitReadLock();
				}
			}
		}
		public bool Remove(KeyValuePair<TKey, TValue> item) {
			IDictionary<TKey,TValue> inner = m_inner;
			// Removal of a pair happens only when both key and value match, checked and removed
			// under the same upgradeable lock.
			m_lock.EnterUpgradeableReadLock();
			try {
				if ( inner.Contains( item ) ) {
					m_lock.EnterWriteLock();
					try {
						return inner.Remove( item );
					} finally {
						m_lock.ExitWriteLock();
					}
				}
			} finally {
				m_lock.ExitUpgradeableReadLock();
			}
			return false;
		}
		
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() {
			// ThreadSafeEnumerator takes m_lock before it creates the inner enumerator, and holds
			// it to guard the iteration itself.
			return new ThreadSafeEnumerator<KeyValuePair<TKey, TValue>>( m_inner, m_lock );
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return new ThreadSafeEnumerator<KeyValuePair<TKey, TValue>>( m_inner, m_lock );
		}
		
		// --- EXTENSIONS ---

		/// <summary>
		/// Adds a key/value pair to the dictionary if the key does not already exist.
		/// </summary>
		/// <param name="key">The key of the element to add.</param>
		/// <param name="valueFetcher">A function to obtain the value if the key should be added.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the key
		/// is null.</exception>
		/// <exception cref="System.ArgumentException">Thrown if the key
		/// already exists in the dictionary.</exception>
		public void Add( TKey key, Func<TValue> valueFetcher ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			bool alreadyExists = false;
			m_lock.EnterUpgradeableReadLock();
			try {
				// The upgradeable lock is exclusive among upgraders, so the inner check repeats
				// the outer one only as a guard; both paths end in the same duplicate-key error.
				if ( !m_inner.ContainsKey( key ) ) {
					m_lock.EnterWriteLock();
					try {
						if ( !m_inner.ContainsKey( key ) ) {
							// If valueFetcher throws, Add is never reached and the dictionary is
							// left unchanged.
							m_inner.Add( key, valueFetcher() );
						} else {
							alreadyExists = true;
						}
					} finally {
						m_lock.ExitWriteLock();
					}
				} else {
					alreadyExists = true;
				}
			} finally {
				m_lock.ExitUpgradeableReadLock();
			}

			// we throw this outside of the locks so we don't throw our locks into doubt
			if ( alreadyExists ) {
				string message = string.Format( "An element with the same key already " +
					"exists in the {0}.", typeof( ThreadSafeDictionary<TKey,TValue> ).FullName
				);
				throw new ArgumentException( message );
			}
		}
		/// <summary>
		/// Adds a key/value pair to the dictionary only if the key does not
		/// already exist.
		/// </summary>
		/// <param name="key">The key to add.</param>
		/// <param name="value">The value to add if the key does not exist.</param>
		/// <returns>true if and only if the key/value pair was added (i.e. the
		/// key did not already exist).</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the key is
		/// null.</exception>
		public bool AddIfKeyDoesNotExist( TKey key, TValue value ) {
			return AddIfKeyDoesNotExist( key, () => value );
		}
		/// <summary>
		/// Adds a key/value pair to the dictionary only if the key does not
		/// already exist.
		/// </summary>
		/// <param name="pair">The key/value pair to add if key does not already exist.</param>
		/// <returns>true if and only if the key/value pair was added (i.e. the
		/// key did not already exist).</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the key of
		/// the pair is null.  Note that values may be null.</exception>
		public bool AddIfKeyDoesNotExist( KeyValuePair<TKey,TValue> pair ) {
			return AddIfKeyDoesNotExist( pair.Key, () => pair.Value );
		}
		/// <summary>
		/// Adds a key/value pair to the dictionary only if the key does not
		/// already exist.
		/// </summary>
		/// <param name="key">The key to add.</param>
		/// <param name="valueFetcher">A function to produce the value to add
		/// if the key does not already exist.  This function will always be
		/// called AFTER the call to check if the key exists so that if an
		/// exception is thrown no changes will be made to the dictionary.</param>
		/// <returns>true if and only if the key/value pair was added (i.e. the
		/// key did not already exist).</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the key
		/// is null.</exception>
		public bool AddIfKeyDoesNotExist( TKey key, Func<TValue> valueFetcher ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			// The cheap shared read lock answers the common "already present" case without
			// serialising on the upgradeable lock.
			m_lock.EnterReadLock();
			try { // double check locking
				if ( m_inner.ContainsKey( key ) ) {
					// can't add it, just return false
					return false;
				}
			} finally {
				m_lock.ExitReadLock();
			}

			m_lock.EnterUpgradeableReadLock();
			try {
				// The key may have been added between releasing the read lock and taking the
				// upgradeable lock, so it is checked again.
				if ( !m_inner.ContainsKey( key ) ) {
					m_lock.EnterWriteLock();
					try {
						m_inner.Add( key, valueFetcher() );
						return true; // success
					} finally {
						m_lock.ExitWriteLock();
					}
				}
				return false;
			} finally {
				m_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Gets the value in the dictionary mapped to by the specified key, or
		/// if the key does not exist, adds a key/value pair to the dictionary.
		/// </summary>
		/// <param name="key">The key to add if it does not exist.</param>
		/// <param name="value">The value to add if the key does not exist.</param>
		/// <returns>The value in the dictionary mapped to by the key.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the key
		/// is null.</exception>
		public TValue GetValueOrAdd( TKey key, TValue value ) {
			return GetValueOrAdd( key, () => value );
		}
		/// <summary>
		/// Gets the value in the dictionary mapped to by the specified key, or
		/// if the key does not exist, adds a key/value pair to the dictionary.
		/// </summary>
		/// <param name="key">The key to add if it does not exist.</param>
		/// <param name="createFunction">A function to create the value that
		/// would otherwise be inserted into the dictionary if the key does not
		/// exist.  This function will be called after the call to see if the
		/// key exists.  If an exception is thrown no changes will be made to
		/// the dictionary.</param>
		/// <returns>The value in the dictionary mapped to by the key.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown if the key</exception>
		public TValue GetValueOrAdd( TKey key, Func<TValue> createFunction ) {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			m_lock.EnterReadLock();
			try { // double check locking
				TValue result;
				// Fast path: concurrent readers can all return an existing value without ever
				// contending for the upgradeable lock.
				if ( m_inner.TryGetValue( key, out result ) ) {
					return result;
				}
			} finally {
				m_lock.ExitReadLock();
			}

			m_lock.EnterUpgradeableReadLock();
			try {
				TValue result;
				// double check locking
				if ( !m_inner.TryGetValue( key, out result ) ) {
					m_lock.EnterWriteLock();
					try {
						result = createFunction();
						m_inner.Add( key, result );
					} finally {
						m_lock.ExitWriteLock();
					}
				}
				return result;
			} finally {
				m_lock.ExitUpgradeableReadLock();
			}
		}
		/// <summary>
		/// All GetValueOrReplace overloads funnel into the generic version; the ones without a
		/// predicate use one that always accepts.
		/// </summary>
		public TValue GetValueOrReplace( TKey key, Predicate<TValue> predicate, TValue replacementValue ) {
			return this.GetValueOrReplace( key, predicate, () => replacementValue );
		}
		public TValueType GetValueOrReplace<TValueType>( TKey key, TValueType replacementValue ) where TValueType : TValue {
			return this.GetValueOrReplace( key, item => true, () => replacementValue );
		}
		public TValueType GetValueOrReplace<TValueType>( TKey key, Predicate<TValueType> predicate, TValueType replacementValue ) where TValueType : TValue {
			return this.GetValueOrReplace( key, predicate, () => replacementValue );
		}
		public TValue GetValueOrReplace( TKey key, Predicate<TValue> predicate, Func<TValue> createFunction ) {
			return this.GetValueOrReplace<TValue>( key, predicate, createFunction );
		}
		public TValueType GetValueOrReplace<TValueType>( TKey key, Func<TValueType> createFunction ) where TValueType : TValue {
			return this.GetValueOrReplace( key, item => true, createFunction );
		}
		
		public TValueType GetValueOrReplace<TValueType>(
			TKey key,
			Predicate<TValueType> predicate,
			Func<TValueType> createFunction
		) where TValueType : TValue {
			if ( key == null ) {
				throw new ArgumentNullException( "key" );
			}

			m_lock.EnterReadLock();
			try { // double check locking
				TValue existingValue;
				if ( m_inner.TryGetValue( key, out existingValue ) ) {
					// A stored value not of TValueType counts as a miss and is replaced, even if
					// the key exists; for example, with TValue object, a stored string is replaced
					// when asking for an int.
					if ( existingValue is TValueType ) {
						var typedValue = (TValueType)existingValue;
						// The predicate runs under the read lock, so it must not call back into
						// this dictionary for a write, or it waits on its own read lock.
						var doesItMeetPredicate = predicate( typedValue );
						if ( doesItMeetPredicate ) {
							return typedValue;
						}
					}
				}
			} finally {
				m_lock.ExitReadLock();
			}

			m_lock.EnterUpgradeableReadLock();
			try {
				TValue existingValue;
				// double check locking
				if ( m_inner.TryGetValue( key, out existingValue ) ) {
					if ( existingValue is TValueType ) {
						var typedValue = (TValueType)existingValue;
						var doesItMeetPredicate = predicate( typedValue );
						if ( doesItMeetPredicate ) {
							return typedValue;
						}
					}
				}
				// Reached when the key is missing, holds another type, or fails the predicate; the
				// indexer assignment overwrites any existing entry.
				m_lock.EnterWriteLock();
				try {
					var result = createFunction();
					m_inner[ key ] = result;
					return result;
				} finally {
					m_lock.ExitWriteLock();
				}
			} finally {
				m_lock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Removes the values in the dictionary for which the given predicate
		/// evaluates to true.
		/// </summary>
		/// <param name="predicate">The predicate to test.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if the
		/// predicate is null.</exception>
		public void Remove( Predicate<TValue> predicate ) {
			if ( predicate == null ) {
				throw new ArgumentNullException( "predicate" );
			}
			m_lock.EnterUpgradeableReadLock();
			try {
				// The matching keys are collected into an array first, because removing from a
				// Dictionary while it is being enumerated invalidates the enumeration.
				var keysToRemove = m_inner
					.Cast<KeyValuePair<TKey,TValue>>()
					.Where( pair => predicate( pair.Value ) )
					.Select( pair => pair.Key )
					.ToArray()
				;
				// No write lock is taken when nothing matches, so a predicate that matches nothing
				// never blocks readers.
				if ( keysToRemove.Length > 0 ) {
					m_lock.EnterWriteLock();
					try {
						for ( int i = 0; i < keysToRemove.Length; ++i ) {
							m_inner.Remove( keysToRemove[i] );
						}
					} finally {
						m_lock.ExitWriteLock();
					}
				}
			} finally {
				m_lock.ExitUpgradeableReadLock();
			}
		}
		
	}

}
