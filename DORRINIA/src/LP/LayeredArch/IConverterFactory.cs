using System;

namespace DORRINIA.LP.LayeredArch
{
	/// <summary>
	/// A factory that hands out the <see cref="Converter{TSource,TDestination}"/> for a source context.
	/// </summary>
	public interface IConverterFactory<TSource, out TDestination> : IFactory<TSource, Converter<TSource, TDestination>>
	{
	}
}
