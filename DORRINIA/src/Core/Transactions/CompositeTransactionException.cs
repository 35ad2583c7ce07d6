/*
 * Bundles several exceptions into one, keeping the whole sequence while its first element also
 * becomes the standard InnerException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORRINIA.Core.Transactions
{
	public class CompositeTransactionException : Exception
	{
		private readonly IEnumerable<Exception> m_innerExceptions;
		
		public CompositeTransactionException( string message, IEnumerable<Exception> innerExceptions )
			:base( message, innerExceptions != null ? innerExceptions.FirstOrDefault() : null )
		{
			if( innerExceptions == null ) { throw new ArgumentNullException("innerExceptions");}

			m_innerExceptions = innerExceptions;
		}

		public IEnumerable<Exception> InnerExceptions
		{
			get
			{
				return m_innerExceptions;
			}
		}
	}
}
