using System;

namespace DORRINIA.LP.Utilities {

	/// <summary>
	/// Base implementation of <see cref="IDeferredInitializer{TItem}"/> that allows the user to
	/// check the underlying object's key before the object is initialized (to make decisions
	/// about whether the initializer should get called), as well as provides thread-safety.
	/// </summary>
	/// <typeparam name="TItem">The type of item being provided.</typeparam>
	/// <typeparam name="TKey">The type of key the initializer uses.</typeparam>
	public class KeyedDeferredInitializer<TItem, TKey> : IDeferredInitializer<TItem> {

		#region Variables / Properties

		private readonly object m_lock = new object();

		private TKey m_initializerKey;
		private Func<TKey, TItem> m_initializer;
		private Func<TItem, TKey> m_keySelector;

		private bool m_isInit = false;
		private TItem m_value;

		#endregion

		/// <summary>
		/// Initializes a <see cref="KeyedDeferredInitializer&lt;TItem, TKey&gt;" /> class with
		/// lock-level thread safety and with no initial value.
		/// </summary>
		/// <param name="initializerKey">The key to be passed to the <paramref name="initializer"/>.</param>
		/// <param name="initializer">A delegated initializer that returns the value.</param>
		/// <param name="keySelector">A delegated method to select the key that is unique to the underlying
		/// <see cref="object"/> being provided.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if <paramref name="initializer"/> is null, or if
		/// <paramref name="keySelector"/> is null.</exception>
		public KeyedDeferredInitializer(
			TKey initializerKey,
			Func<TKey, TItem> initializer,
			Func<TItem, TKey> keySelector
		) {

			if ( initializer == null ) {
				throw new ArgumentNullException( "initializer" );
			}

			if ( keySelector == null ) {
				throw new ArgumentNullException( "keySelector" );
			}

			m_initializer = initializer;
			m_initializerKey = initializerKey;
			m_keySelector = keySelector;

		}

		/// <summary>
		/// Initializes a <see cref="KeyedDeferredInitializer&lt;TItem, TKey&gt;" /> class with
		/// lock-level thread safety and with an initial value.
		/// </summary>
		/// <param name="value">The inital value of the deferred object.</param>
		/// <param name="keySelector">A delegated method to select the key that is unique to the underlying
		/// <see cref="object"/> being initialized.</param>
		/// <exception cref="System.ArgumentNullException">Thrown if <paramref name="keySelector"/> is null.</exception>
		public KeyedDeferredInitializer(
			TItem value,
			Func<TItem, TKey> keySelector
		) {

			if ( keySelector == null ) {
				throw new ArgumentNullException( "keySelector" );
			}

			m_keySelector = keySelector;
			// The value is set before SetInitialized, so the initializer, which was never given
			// here, is only replaced by the throwing stub.
			this.Value = value;
			SetInitialized();

		}

		#region IDeferredInitializer<T> Members
		/// <summary>
		/// Returns the value.
		/// </summary>
		public TItem Value {
			get {
				lock ( m_lock ) {

					// The initializer runs under the lock, so it runs at most once even with
					// several readers; an exception leaves the object still uninitialized.
					if ( !m_isInit ) {

						m_value = m_initializer( m_initializerKey );
						SetInitialized();

					}

				}

				return m_value;
			}
			set {
				lock ( m_lock ) {

					m_value = value;
					SetInitialized();

				}
			}
		}

		/// <summary>
		/// Determines if the value has been initialized or not.
		/// </summary>
		public bool IsInitialized {
			get {
				lock ( m_lock ) {
					return m_isInit;
				}
			}
		}
		#endregion IDeferredInitializer<T> Members

		/// <summary>
		/// The initializer is swapped for one that throws, which drops the reference to the
		/// original delegate and its captures after the first use.
		/// </summary>
		private void SetInitialized() {

			m_isInit = true;

			m_initializer = ( key ) => {
				throw new InvalidOperationException( "Invalid application state." );
			};

		}

		#region IKeyedDeferredInitializer<T> Members
		/// <summary>
		/// Returns the key for the underlying <see cref="object"/>.
		/// </summary>
		public TKey Key {
			// Until a value exists, the key passed to the constructor stands in; once set, the key
			// is taken from the value through keySelector.
			get {
				lock ( m_lock ) {
					if ( m_isInit ) {
						return m_keySelector( m_value );
					}

					return m_initializerKey;
				}
			}
		}

		/// <summary>
		/// Sets the value of the deferred object.
		/// </summary>
		/// <param name="value">The value of the deferred object.</param>
		/// <param name="onlyIfNotInitialized">If <c>true</c>, the value is only set when the object
		/// has not yet been initialized.</param>
		/// <returns><c>true</c> if the value was set; <c>false</c> otherwise.</returns>
		public bool SetValue( TItem value, bool onlyIfNotInitialized ) {

			lock ( m_lock ) {

				if (
					!onlyIfNotInitialized ||
					!m_isInit
				) {

					m_value = value;
					SetInitialized();
					return true;

				}

			}

			return false;

		}

		/// <summary>
		/// Sets the value of the deferred object.
		/// </summary>
		/// <param name="valueFetcher">A delegate that returns the value of the deferred object.</param>
		/// <param name="onlyIfNotInitialized">If <c>true</c>, the value is only fetched and set when the object
		/// has not yet been initialized.</param>
		/// <returns><c>true</c> if the value was set; <c>false</c> otherwise.</returns>
		public bool SetValue( Func<TItem> valueFetcher, bool onlyIfNotInitialized ) {

			lock ( m_lock ) {

				if (
					!onlyIfNotInitialized ||
					!m_isInit
				) {

					// The fetcher runs inside the lock, so it must not touch this object from
					// another thread or it will wait on that lock.
					m_value = valueFetcher();
					SetInitialized();
					return true;

				}
			}

			return false;

		}
		#endregion IKeyedDeferredInitializer<T> Members

	}

}
