using System;

using DORRINIA.LP.Logging;

namespace DORRINIA.Core.Runtime
{
    /// <summary>
    /// Dispose helpers that never throw. Failures are logged at error level unless doNotLog is set,
    /// and they are also reported through the return value and the optional out exception.
    /// </summary>
    public static class DisposeUtility
    {
        private static readonly ILogger m_log = LogManager.GetLogger( typeof( DisposeUtility ) );

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        /// <returns>True if no exceptions occured during dispose, otherwise false.</returns>
        public static bool SafeDispose<T>( T disposable ) where T : class, IDisposable
        {
            Exception exception;

            return SafeDispose( disposable, out exception );
        }

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        /// <param name="disposable">The object to safely dispose.</param>
        /// <param name="doNotLog">True to not log any errors</param>
        /// <returns>True if no exceptions occured during dispose, otherwise false.</returns>
        public static bool SafeDispose<T>( T disposable, bool doNotLog ) where T : class, IDisposable
        {
            Exception exception;

            return SafeDispose( disposable, out exception, doNotLog );
        }

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        /// <returns>True if no exceptions occured during dispose, otherwise false.</returns>
        public static bool SafeDispose<T>( T disposable, out Exception exception ) where T : class, IDisposable
        {
            return SafeDispose( disposable, out exception, false );
        }

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        /// <param name="disposable">The object to safely dispose.</param>
        /// <param name="doNotLog">True to not log any errors</param>
        /// <returns>True if no exceptions occured during dispose, otherwise false.</returns>
        public static bool SafeDispose<T>( T disposable, out Exception exception, bool doNotLog ) where T : class, IDisposable
        {
            // A null object counts as a successful dispose and returns true.
            try
            {
                if( disposable != null )
                {
                    disposable.Dispose();
                }

                exception = null;
                return true;
            }
            catch( Exception ex )
            {
                if( !doNotLog && m_log.IsErrorEnabled )
                {
                    string message = string.Format( "Failed to dispose of object of type {0}.", disposable == null ? "NULL" : disposable.GetType().FullName );

                    m_log.Error( message, ex );
                }

                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        public static bool SafeDispose<T>( ref T disposable ) where T : class, IDisposable
        {
            Exception exception = null;

            return SafeDispose( ref disposable, out exception );
        }

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        /// <param name="disposable">The object to safely dispose.</param>
        /// <param name="doNotLog">True to not log any errors</param>
        public static bool SafeDispose<T>( ref T disposable, bool doNotLog ) where T : class, IDisposable
        {
            Exception exception = null;

            return SafeDispose( ref disposable, out exception, doNotLog );
        }

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        public static bool SafeDispose<T>( ref T disposable, out Exception exception ) where T : class, IDisposable
        {
            return SafeDispose<T>( ref disposable, out exception, false );
        }

        /// <summary>
        /// Safely disposes of an object.
        /// </summary>
        /// <param name="disposable">The object to safely dispose.</param>
        /// <param name="doNotLog">True to not log any errors</param>
        public static bool SafeDispose<T>( ref T disposable, out Exception exception, bool doNotLog ) where T : class, IDisposable
        {
            // The ref variable is set to null only after Dispose returns. If Dispose throws, the
            // variable still holds the object.
            try
            {
                if( disposable != null )
                {
                    disposable.Dispose();
                    disposable = default( T );
                }

                exception = null;
                return true;
            }
            catch( Exception ex )
            {
                if( !doNotLog && m_log.IsErrorEnabled )
                {
                    // The variable is still non-null here, so the logged message names the real
                    // type.
                    string message = string.Format( "Failed to dispose of object of type {0}.", disposable == null ? "NULL" : disposable.GetType().FullName );

                    m_log.Error( message, ex );
                }

                exception = ex;
                return false;
            }
        }
    }
}
