/*
 * Adapts one fixed Converter delegate to the IConverterFactory interface, so Create hands back
 * that same delegate for any context.
 */
using System;

namespace DORRINIA.LP.LayeredArch
{
	/// <summary>
	/// Wraps a <see cref="Converter{TSource,TDestination}"/> as a
	/// <see cref="IConverterFactory{TSource,TDestination}"/>.
	/// </summary>
	public class ConverterFactoryWrapper<TSource, TDestination> : IConverterFactory<TSource, TDestination>
	{
		public ConverterFactoryWrapper( Converter<TSource, TDestination> converter )
		{
			m_converter = converter;
		}

		public Converter<TSource, TDestination> Create( TSource context )
		{
			// The context is ignored; each call returns the stored delegate.
			return m_converter;
		}

		private readonly Converter<TSource, TDestination> m_converter;
	}
}
