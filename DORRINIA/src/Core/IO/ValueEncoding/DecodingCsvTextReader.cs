/*
 * Wraps a CSV reader and passes every field of each returned row through a string decoder before
 * handing the row back. A null row from the inner reader passes through unchanged, and the raw
 * line returned through out is not decoded.
 */
namespace DORRINIA.Core.IO.ValueEncoding
{
    public sealed class DecodingCsvTextReader
        : ICsvTextReader
    {
        private readonly IStringDecoder m_decoder;
        private readonly ICsvTextReader m_reader;

        public DecodingCsvTextReader(
            IStringDecoder decoder,
            ICsvTextReader reader
            )
        {
            m_decoder = decoder;
            m_reader = reader;
        }

        public string[] ReadLine( out string line )
        {
            var fields = m_reader.ReadLine( out line );
            if( fields != null )
            {
                for( int i = 0; i < fields.Length; i++ )
                {
                    // Fields are replaced in place in the array the inner reader returned.
                    fields[i] = m_decoder.Decode( fields[i] );
                }
            }
            return fields;
        }

        public string[] ReadLine()
        {
            string line;
            var fields = ReadLine( out line );
            return fields;
        }
    }
}
