/*
 * Immutable record that pairs a value with an index and with flags saying whether it is the first
 * or the last item; the constructor fixes all four values and the getters only read them.
 */
namespace DORRINIA.Core.Collections
{
    public sealed class PositionInfo<T>
    {
        private readonly int m_index;

        private readonly bool m_isFirst;
        private readonly bool m_isLast;
        private readonly T m_value;

        /// <summary>
        /// The flags are stored exactly as given and are never checked against index, so isFirst
        /// does not have to mean that index is 0.
        /// </summary>
        public PositionInfo( int index, bool isFirst, bool isLast, T value )
        {
            m_index = index;
            m_isFirst = isFirst;
            m_isLast = isLast;
            m_value = value;
        }

        public int Index
        {
            get { return m_index; }
        }

        public bool IsFirst
        {
            get { return m_isFirst; }
        }

        public bool IsLast
        {
            get { return m_isLast; }
        }

        public T Value
        {
            get { return m_value; }
        }
    }
}
