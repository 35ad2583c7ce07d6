using System;

namespace DORRINIA.LP.LayeredArch.Data
{

    /// <summary>
    /// Extension methods that allow the use of alternative naming and use of extensions
    /// for <see cref="SqlCommandBuilder" />.
    /// </summary>
    public static class SqlCommandBuilderExtensions
    {
        /// <summary>
        /// Appends a carriage return (CR) line feed (LF) pair (<c>\r\n</c>) to the command.
        /// </summary>
        public static void AppendLine( this SqlCommandBuilder builder )
        {
            // Environment.NewLine gives CR LF only on Windows, so the exact line ending follows
            // the platform.
            builder.Append( Environment.NewLine );
        }

        /// <summary>
        /// Appends <paramref name="sql"/> followed by a carriage return (CR) line feed (LF) pair (<c>\r\n</c>) to the command.
        /// </summary>
        public static void AppendLine( this SqlCommandBuilder builder, string sql )
        {
            // The sql string is appended as it stands, with no escaping.
            builder.Append( sql );
            builder.Append( Environment.NewLine );
        }

    }

}
