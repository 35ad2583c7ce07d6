/*
 * Presents an IReadOnlyField<TSource> as an IReadOnlyField<TDestination>. The converter runs on
 * every read of Value and InitialValue, while Modified passes through from the source.
 */
namespace DORRINIA.LP.LayeredArch
{
    internal class ReadOnlyFieldAdapter<TSource, TDestination> : IReadOnlyField<TDestination>
    {
        private IReadOnlyField<TSource> m_source;
        private System.Converter<TSource, TDestination> m_adapter;

        internal ReadOnlyFieldAdapter( IReadOnlyField<TSource> source, System.Converter<TSource, TDestination> adapter )
        {
            if ( source == null ) throw new System.ArgumentNullException("source");
            if ( adapter == null ) throw new System.ArgumentNullException("adapter");

            m_source = source;
            m_adapter = adapter;
        }

        #region IReadOnlyField<TDestination> Members

        public TDestination Value
        {
            // Nothing is cached: each get runs the converter again on the source's current value.
            get { return m_adapter( m_source.Value ); }
        }

        public TDestination InitialValue
        {
            get { return m_adapter( m_source.InitialValue ); }
        }

        public bool Modified
        {
            get { return m_source.Modified; }
        }

        #endregion
    }
}
