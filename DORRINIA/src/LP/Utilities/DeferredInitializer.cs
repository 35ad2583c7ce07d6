using System;

namespace DORRINIA.LP.Utilities {

    /// <summary>
    /// The default implementation of <see cref="IDeferredInitializer{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the object to be initialized.</typeparam>
    public class DeferredInitializer<T> : IDeferredInitializer<T> {

        /// <summary>
        /// Guarded by m_lock for every read and write, including the read in Value's getter.
        /// </summary>
        private T m_value;
        private Func<T> m_initializer = null;

        // controls initialization
        private readonly object m_lock = new object();
        private bool m_isInit = false;

        /// <summary>
        /// Creates a new <see cref="IDeferredInitializer{T}"/> instance.
        /// </summary>
        /// <param name="initializer">
        /// A function to initialize the value when <see cref="Value"/> is accessed.
        /// </param>
        public DeferredInitializer( Func<T> initializer ) {
            if( initializer == null ) {
                throw new ArgumentNullException( "initializer" );
            }
            m_initializer = initializer;
        }

        /// <summary>
        /// Creates a new <see cref="IDeferredInitializer{T}"/>, intializing it with
        /// a supplied initial value.
        /// </summary>
        /// <param name="value">The initial value to set as the <see cref="Value"/>.</param>
        public DeferredInitializer( T value ) {
            // The setter acquires the lock. Here that happens during construction, before any
            // other thread can see the instance.
            Value = value;
            SetInitialized();
        }

	    /// <summary>
	    /// Gets or sets the value of the initializer. Note that if you set it then
	    /// the initializer function will never be invoked.
	    /// </summary>
	    public T Value {
            get {
                lock( m_lock ) {
                    // only runs once
                    if( !m_isInit ) {
                        // The initializer runs while the lock is held, so concurrent readers wait
                        // for it, and a call back into Value on another thread from inside it
                        // would deadlock. If it throws, m_isInit stays false and the next access
                        // tries again.
                        m_value = m_initializer();
                        SetInitialized();
                    }
                }
                // Read after the lock is released. This stays consistent because once the value is
                // initialized, m_value changes only under the lock through the setter or SetValue.
                return m_value;
            }
            set {
                lock( m_lock ) {
                    m_value = value;
                    SetInitialized();
                }
            }
        }

	    /// <summary>
	    /// Returns true if this <see cref="IDeferredInitializer{T}"/> instance has
	    /// initialized its data.
	    /// </summary>
	    public bool IsInitialized {
            get {
                lock( m_lock ) {
                    return m_isInit;
                }
            }
        }

        private void SetInitialized() {
            m_isInit = true;
            m_initializer = ()=>{
                throw new InvalidOperationException( "Invalid application state." );
            };
        }

		/// <summary>
		/// Sets the value on the instance, overriding any value that may already
		/// exist on the hash.
		/// </summary>
		/// <param name="value">The value to set.</param>
		/// <param name="onlyIfNotInitialized">Whether to set the value only if it
		/// has not already been initialized or not.</param>
		/// <returns>Whether the value was changed, or if it was previously
		/// initialized and <paramref name="onlyIfNotInitialized"/> was <c>true</c>.
		/// </returns>
		public bool SetValue( T value, bool onlyIfNotInitialized ) {
			lock( m_lock ) {
				// With onlyIfNotInitialized false, this always overwrites, even an already
				// initialized value.
				if( !onlyIfNotInitialized || !m_isInit ) {
					m_value = value;
					SetInitialized();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the value on the instance, overriding any value that may already
		/// exist on the hash.
		/// </summary>
		/// <param name="valueFetcher">A function to use to fetch a value from.</param>
		/// <param name="onlyIfNotInitialized">Whether to set the value only if it
		/// has not already been initialized or not.</param>
		public bool SetValue( Func<T> valueFetcher, bool onlyIfNotInitialized ) {
			if( valueFetcher == null ) {
				throw new ArgumentNullException( "valueFetcher" );
			}
			lock( m_lock ) {
				if( !onlyIfNotInitialized || !m_isInit ) {
					// The fetcher runs while the lock is held, like the initializer in Value. If
					// it throws, nothing changes and the state stays as it was.
					m_value = valueFetcher();
					SetInitialized();
					return true;
				}
			}
			return false;
		}
	}
}
