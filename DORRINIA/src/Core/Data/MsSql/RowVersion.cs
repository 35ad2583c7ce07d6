using System;
using System.Data;
using DORRINIA.Core.Comparisons;
using DORRINIA.LP.LayeredArch.Data;

namespace DORRINIA.Core.Data.MsSql {
    /// <summary>
    /// Represents a version that petains to a configurable rowversion column.
    /// </summary>
    [Serializable]
    [DbTypeConverter( typeof( RowVersion.DbTypeConverter ) )]
    public struct RowVersion
        : IComparable
        , IComparable<RowVersion>
        , IEquatable<RowVersion>
    {
        #region Private Constants

        /// <summary>
        /// Length of a SQL Server rowversion/timestamp value.
        /// </summary>
        private const int ByteSize = 8;

        #endregion

        #region Private Fields

        /// <summary>
        /// Null for default(RowVersion); members that read it throw on such an instance.
        /// </summary>
        private readonly byte[] m_value;

        #endregion
        #region Public Constructor

        /// <summary>
        /// Initializes a new instance of this type using the provided value.
        /// </summary>
        /// <param name="value">
        /// The value to be used by this instance. It is expected that the
        /// value be <see cref="byte">byte[]</see> of size 8 (64-bits).
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when the argument <paramref name="value"/> is <value>null</value>.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// Thrown when the argument <paramref name="value"/> is not a byte array
        /// of length 8.
        /// </exception>
        public RowVersion( byte[] value ) {
            if ( value == null ) {
                throw new ArgumentNullException( "value" );
            }
            if ( value.Length != ByteSize ) {
                throw new ArgumentException( "The value does not defined a RowVersion.", "value" );
            }
            // The array is kept by reference, so a caller mutating it afterwards changes this
            // instance; GetBytes returns copies to avoid the reverse leak.
            m_value = value;
        }

        /// <summary>
        /// Initializes a new instance of this type using the provided 64-bit
        /// unsigned value.
        /// </summary>
        /// <param name="value">
        /// The 64-bit unsigned version to be used by this instance.
        /// </param>
        public RowVersion( ulong value ) {
            byte[] valueBytes = BitConverter.GetBytes( value );
            // The default assumption is that this code is running on a BigEndian or
            // SmallEndian architecture, but not a NUXI architecture since most
            // microsoft architectures are Endian-based not NUXI-based.
            if ( BitConverter.IsLittleEndian ) {
                // Converts to big-endian: 1UL becomes 00-00-00-00-00-00-00-01, matching the
                // database byte order and the Compare ordering.
                Array.Reverse( valueBytes );
            }
            m_value = valueBytes;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Gets a copy of the 8-byte array held by the current instance.
        /// </summary>
        /// <returns>
        /// A new byte array with the bytes held by the current instance.
        /// </returns>
        public byte[] GetBytes() {
            byte[] result = new byte[ByteSize];
            Array.Copy( m_value, result, ByteSize );
            return result;
        }

        /// <summary>
        /// Gets the 64-bit unsigned version representating the
        /// 8-byte array held by the current instance.
        /// </summary>
        /// <returns>
        /// A <see cref="ulong">64-bit unsigned integer</see> corresponding
        /// to the bytes held by the current instance.
        /// </returns>
        public ulong ToUInt64() {
            byte[] valueBytes = GetBytes();
            // The default assumption is that this code is running on a BigEndian or
            // SmallEndian architecture, but not a NUXI architecture since most
            // microsoft architectures are Endian-based not NUXI-based.
            if ( BitConverter.IsLittleEndian ) {
                // Undoes the big-endian layout before BitConverter reads it in machine order, so
                // ToUInt64(new RowVersion(x)) == x.
                Array.Reverse( valueBytes );
            }
            return BitConverter.ToUInt64( valueBytes, 0 );
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Throws rather than returning a sign for non-RowVersion values, including null.
        /// </summary>
        int IComparable.CompareTo( object value ) {
            if ( !( value is RowVersion ) ) {
                throw new ArgumentException( "The value must be of type RowVersion.", "value" );
            }
            RowVersion rhs = (RowVersion)value;
            int result = Compare( this, rhs );
            return result;
        }

        #endregion
        #region IComparable<RowVersion> Members

        /// <summary>
        /// Compares this rowversion with another.
        /// </summary>
        /// <param name="other">The <see cref="RowVersion">other row version</see> to compare to.</param>
        /// <returns>
        /// An integer value representing the relative difference between this
        /// instance's rowversion and the other's. The behaviour is as follows:
        /// <para>less than zero: this instance is smaller.</para>
        /// <para>zero: this instance is the same.</para>
        /// <para>greater than zero: this instance is larger.</para>
        /// </returns>
        public int CompareTo( RowVersion other ) {
            int result = Compare( this, other );
            return result;
        }

        #endregion

        #region IEquatable<RowVersion> Members

        public bool Equals( RowVersion other ) {
            bool result = Equals( this, other );
            return result;
        }

        #endregion

        #region Overridden Methods

        public override bool Equals( object value ) {
            if ( value is RowVersion ) {
                RowVersion vsn = (RowVersion)value;
                bool result = Equals( this, vsn );
                return result;
            }
            return false;
        }

        public override string ToString() {
            string result = BitConverter.ToString( m_value );
            return result;
        }

        public override int GetHashCode() {
            // XOR of the eight bytes; equal versions always hash equally, but many distinct
            // versions collide, for example any two that differ by swapping bytes.
            int result = m_value[0].GetHashCode();
            for ( int i = 1; i < ByteSize; i += 1 ) {
                result = result ^ m_value[i];
            }
            return result;
        }

        #endregion
        #region Static Operators

        public static bool operator ==( RowVersion ts1, RowVersion ts2 ) {
            bool result = Equals( ts1, ts2 );
            return result;
        }

        public static bool operator !=( RowVersion ts1, RowVersion ts2 ) {
            bool result = Equals( ts1, ts2 );
            return !result;
        }

        public static bool operator <( RowVersion ts1, RowVersion ts2 ) {
            int result = Compare( ts1, ts2 );
            return ( result < 0 );
        }

        public static bool operator <=( RowVersion ts1, RowVersion ts2 ) {
            int result = Compare( ts1, ts2 );
            return ( result <= 0 );
        }

        public static bool operator >( RowVersion ts1, RowVersion ts2 ) {
            int result = Compare( ts1, ts2 );
            return ( result > 0 );
        }

        public static bool operator >=( RowVersion ts1, RowVersion ts2 ) {
            int result = Compare( ts1, ts2 );
            return ( result >= 0 );
        }

        /// <summary>
        /// Lexicographic unsigned byte compare, most significant byte first; returns a byte
        /// difference rather than just -1/0/1.
        /// </summary>
        public static int Compare( RowVersion ts1, RowVersion ts2 ) {
            for ( int i = 0; i < ByteSize; i += 1 ) {
                byte x = ts1.m_value[i];
                byte y = ts2.m_value[i];
                int order = x.CompareTo( y );
                if ( order != 0 ) {
                    return order;
                }
            }
            return 0;
        }

        public static bool Equals( RowVersion ts1, RowVersion ts2 ) {
            bool result = ArrayComparer.AreEqual( ts1.m_value, ts2.m_value );
            return result;
        }

        #endregion

        internal sealed class DbTypeConverter : DORRINIA.LP.LayeredArch.Data.DbTypeConverter {
            public override bool CanConvertFrom( Type sourceType ) {
                // Only an exact byte[] source is accepted; other binary representations are not.
                if ( sourceType.Equals( typeof( byte[] ) ) ) {
                    return true;
                }
                return false;
            }

            public override object ConvertFrom( object value ) {
                if ( value is byte[] ) {
                    var bytes = (byte[])value;
                    var result = new RowVersion( bytes );
                    return result;
                } else {
                    string message = DotNetExtensions.FormatInvariant( "This converter cannot convert from type {0}.", value.GetType().FullName );
                    throw new NotSupportedException( message );
                }
            }

            public override bool CanConvertToDb( Type valueType, out DbType dbType, out Type dbValueType ) {
                // Covers both RowVersion and RowVersion? so nullable properties map to the same
                // binary column.
                bool result = valueType.Equals( typeof( RowVersion ) ) || valueType.Equals( typeof( Nullable<RowVersion> ) );
                if ( result ) {
                    dbType = DbType.Binary;
                    dbValueType = typeof( byte[] );
                    return true;
                } else {
                    dbType = DbType.AnsiString;
                    dbValueType = null;
                    return false;
                }
            }

            public override void ConvertToDb( object value, out DbType dbType, out object dbValue ) {
                if ( value is RowVersion ) {
                    RowVersion rowVersion = (RowVersion)value;
                    dbType = DbType.Binary;
                    dbValue = rowVersion.GetBytes();
                } else if ( value is Nullable<RowVersion> ) {
                    Nullable<RowVersion> rowVersion = (Nullable<RowVersion>)value;
                    dbType = DbType.Binary;
                    dbValue = ( rowVersion.HasValue ) ? rowVersion.Value.GetBytes() : DBNull.Value;
                } else if ( value == null ) {
                    dbType = DbType.Binary;
                    dbValue = DBNull.Value;
                } else {
                    string message = DotNetExtensions.FormatInvariant( "This converter cannot convert objects of type {0} to a DbType.", value.GetType().FullName );
                    throw new NotSupportedException( message );
                }
            }
        }
    }
}
