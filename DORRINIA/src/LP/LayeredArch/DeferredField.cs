/*
 * Holds a value that is either given at construction or produced on first use by an initializer.
 * It tracks whether the value differs from the initial value set by initialization or the last
 * commit. Every member takes the same lock, so the initializer runs at most once and the value,
 * initial value and modified flag change together. Reading Value or InitialValue, or setting
 * Value, triggers initialization; Modified, IsInitialized, CommitChanges and RollbackChanges do
 * not.
 */
using System;
using DORRINIA.Core.Runtime;

namespace DORRINIA.LP.LayeredArch
{
    internal sealed class DeferredField<T> : IDeferredField<T>
    {
        public T Value
        {
            get
            {
                lock (m_lock)
                {
                    if (!m_isInit)
                    {
                        Initialize();
                    }

                    return m_value;
                }
            }
            set
            {
                lock (m_lock)
                {
                    if (!m_isInit)
                    {
                        Initialize();
                    }

                    // only update & mark as modified when necessary
                    if ( !m_equalityComparison( m_value, value ) )
                    {
                        m_value = value;
                        m_modified = !m_equalityComparison( m_initialValue, m_value );
                    }
                }
            }
        }
        public T InitialValue
        {
            get
            {
                lock (m_lock)
                {
                    if (!m_isInit)
                    {
                        Initialize();
                    }

                    return m_initialValue;
                }
            }
        }
        public bool Modified
        {
            get
            {
                lock (m_lock)
                {
                    // Before initialization nothing can have changed, so this returns false
                    // without running the initializer.
                    if ( m_isInit )
                    {
                        return m_modified;
                    }
                    else return false;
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
        /// Replaces both values unconditionally and clears Modified, discarding any uncommitted
        /// change.
        /// </summary>
        public void Initialize( T value )
        {
            lock ( m_lock )
            {
                m_initialValue = value;
                m_value = value;
                m_modified = false;
                SetInitialized();
            }
        }
        public bool Initialize( T value, bool onlyIfNotInitialized )
        {
            lock ( m_lock )
            {
                // When onlyIfNotInitialized is true, an existing value wins and false is returned;
                // otherwise this acts like Initialize(T) and returns true.
                if (
                    !onlyIfNotInitialized ||
                    !m_isInit
                )
                {
                    m_initialValue = value;
                    m_value = value;
                    m_modified = false;
                    SetInitialized();
                    return true;
                }
            }

            return false;
        }
        public bool Initialize( Func<T> valueFetcher, bool onlyIfNotInitialized )
        {
            lock ( m_lock )
            {
                if (
                    !onlyIfNotInitialized ||
                    !m_isInit
                )
                {
                    // The fetcher runs inside the lock and only when its result will be used. If
                    // it throws, the field keeps its previous state.
                    T t = valueFetcher();
                    m_initialValue = t;
                    m_value = t;
                    m_modified = false;
                    SetInitialized();
                    return true;
                }
            }

            return false;
        }

        public void CommitChanges()
        {
            lock ( m_lock )
            {
                // Before initialization there is nothing to commit, so the initializer is not run.
                if ( m_isInit )
                {
                    m_initialValue = m_value;
                    m_modified = false;
                }
            }
        }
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

        /// <summary>
        /// Starts initialized, so Modified can become true as soon as Value is assigned a different
        /// value.
        /// </summary>
        internal DeferredField( T value, EqualityComparison<T> equalityComparison )
        {
            if ( equalityComparison == null )
            {
                throw new ArgumentNullException( "equalityComparison" );
            }

            m_initialValue = value;
            m_value = value;
            m_modified = false;
            m_equalityComparison = equalityComparison;
            SetInitialized();
        }
        /// <summary>
        /// Starts uninitialized; the initializer runs on the first read of Value or InitialValue or
        /// the first set of Value.
        /// </summary>
        internal DeferredField( Func<T> initializer, EqualityComparison<T> equalityComparison )
        {
            if ( initializer == null )
            {
                throw new ArgumentNullException( "initializer" );
            }

            if ( equalityComparison == null )
            {
                throw new ArgumentNullException( "equalityComparison" );
            }

            m_initializer = initializer;
            m_equalityComparison = equalityComparison;
        }

        /// <summary>
        /// Reached only under the lock while uninitialized. If the initializer throws, the field
        /// stays uninitialized and the next access calls it again.
        /// </summary>
        private void Initialize()
        {
            Initialize( m_initializer() );
        }
        private void SetInitialized()
        {
            m_isInit = true;

            // Replacing the initializer drops the reference to the original delegate, and any
            // later call to it throws instead of fetching again.
            m_initializer = () => {

                throw new InvalidOperationException("Invalid application state.");

            };
        }

        private readonly object m_lock = new object();
        private Func<T> m_initializer;
        private bool m_isInit;
        private T m_initialValue;
        private T m_value;
        private bool m_modified;
        private EqualityComparison<T> m_equalityComparison;
    }
}
