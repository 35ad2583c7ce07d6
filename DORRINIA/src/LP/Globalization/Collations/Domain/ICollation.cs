/*
 * Ties a culture code to a string comparer used with it.
 */
using System;

namespace DORRINIA.LP.Globalization.Collations.Domain
{
	public interface ICollation
	{
		string CultureCode { get; }
		StringComparer StringComparer { get; }
	}
}
