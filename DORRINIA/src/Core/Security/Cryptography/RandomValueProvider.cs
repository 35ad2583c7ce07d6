/*
 * Supplies random integers, byte arrays and strings from one cryptographic generator. The private
 * constructor leaves the shared Instance as the only object. Each interface method draws fresh
 * bytes through the private GetBytes and converts them.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DORRINIA.Core.Security.Cryptography
{
    public sealed class RandomValueProvider : IRandomValueProvider
    {
        public static readonly IRandomValueProvider Instance = new RandomValueProvider();

        private readonly RNGCryptoServiceProvider m_random = new RNGCryptoServiceProvider();

        private RandomValueProvider()
        {
        }

        long IRandomValueProvider.GetInt64()
        {
            // BitConverter reads the bytes in machine byte order, and every bit pattern is
            // possible, so results can be negative.
            byte[] bytes = GetBytes( 8 );
            long result = BitConverter.ToInt64( bytes, 0 );

            return result;
        }

        int IRandomValueProvider.GetInt32()
        {
            byte[] bytes = GetBytes( 4 );
            int result = BitConverter.ToInt32( bytes, 0 );

            return result;
        }

        short IRandomValueProvider.GetInt16()
        {
            byte[] bytes = GetBytes( 2 );
            short result = BitConverter.ToInt16( bytes, 0 );

            return result;
        }

        byte[] IRandomValueProvider.GetBytes( int length )
        {
            byte[] toReturn = GetBytes( length );

            return toReturn;
        }

        string IRandomValueProvider.GetString( int length, string allowedChars )
        {
            string result = GetString( length, allowedChars );

            return result;
        }

        private string GetString( int length, string allowedChars )
        {
            // Two random bytes are drawn for each output character.
            byte[] rndBytes = GetBytes( length * 2 );
            var result = new StringBuilder( length );

            for ( int i = 0; i < length; i++ )
            {
                int j = i * 2;
                // The byte pair becomes a value from 0 to 65535, and the remainder picks the
                // character. Example: bytes 10 and 1 give 266, and with 62 allowed characters 266
                // % 62 = 18. An empty allowedChars makes the remainder divide by zero.
                int rndValue = rndBytes[j] + rndBytes[j + 1] * 256;
                rndValue %= allowedChars.Length;

                char c = allowedChars[rndValue];

                result.Append( c );
            }

            return result.ToString();
        }

        /// <summary>
        /// A length of 0 gives an empty array; a negative length throws when the array is created.
        /// </summary>
        private byte[] GetBytes( int length )
        {
            var toReturn = new byte[length];
            m_random.GetBytes( toReturn );

            return toReturn;
        }
    }
}
