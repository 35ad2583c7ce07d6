using System;
using System.Data;

namespace DORRINIA.Core.Data.Events {
    /// <summary>
    /// Represents a common base class for events that represent the
    /// result of database query execution.
    /// </summary>
    public abstract class DbQueryEventArgs : DbCommandEventArgs {
        private readonly TimeSpan m_duration;

        /// <summary>
        /// When implemented in a derived class, initializes a new instance
        /// of this type.
        /// </summary>
        protected DbQueryEventArgs( IDbCommand command, TimeSpan duration )
            : base( command )
        {
            m_duration = duration;
        }

        /// <summary>
        /// Gets the total execution time of the receiving <see cref="IDbCommand"/>.
        /// </summary>
        public TimeSpan Duration {
            get { return m_duration; }
        }
    }

    /// <summary>
    /// Holds information about a scalar query execution.
    /// </summary>
    public sealed class ScalarQueryEventArgs : DbQueryEventArgs {
        /// <summary>
        /// Adds nothing to the base; the distinct type lets listeners tell scalar executions apart.
        /// </summary>
        public ScalarQueryEventArgs( IDbCommand command, TimeSpan duration )
            : base( command, duration )
        {
        }
    }
}
